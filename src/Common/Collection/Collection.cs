// The maker's collections namespace. BasicsTutorialHandler imports it, but nothing that is built
// draws a type from it, so it is declared here and holds none yet.
namespace Common.Collection
{
}

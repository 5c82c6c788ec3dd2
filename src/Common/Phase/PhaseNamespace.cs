// The maker's namespace of game phases. ScheduleHandler and ScheduleRuleSwitch import it, but
// nothing that is built draws a type from it, so it is declared here and holds none yet.
namespace Common.Phase
{
}

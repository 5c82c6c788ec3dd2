/*
 * Sets up linking principal's offices to classrooms. Offices that pass the principal's-office
 * check act as subjects, classrooms are the targets, and link views are created in student-agent
 * mode. When the base strategy prepares mini panels, the cached office list is walked first and
 * then the classroom list. For each usable zone whose resolver returns assigned zones, a create
 * request with the matching prefab name is dispatched. One resolver serves both passes, so its
 * Assignee is set right before each Zones read.
 */
using Common;
using MEC;
using ShadowStar.AStar;
using UnityEngine.Assertions;
using UnityEngine.SocialPlatforms;

namespace Game
{
    /// <summary>
    /// Deals with the logic of zone linking for the principal's office to classroom case.
    /// </summary>
    public class PrincipalsOfficeToClassroomZoneLinkStrategy : ZoneLinkHandlerStrategy
    {
        /// <summary>
        /// One instance for both panel passes; each read of Zones follows a write of Assignee for
        /// the zone being prepared.
        /// </summary>
        private readonly AssignedZonesResolver principalToClassroomResolver = new AssignedZonesResolver(ZoneAssignmentType.CLASSROOMS_TO_PRINCIPALS_OFFICE);
        /// <summary>
        /// Fetched once and kept for later openings; the zone manager keeps the same list up to
        /// date as offices come and go.
        /// </summary>
        private SimpleList<Zone> officeZones;

        private const string PRINCIPAL_PANEL_PREFAB = "PrincipalZoneLinkPanel";

        /// <summary>
        /// The subject type is OFFICE and the assignment type is CLASS; the final true becomes
        /// IsStudentAgent for the link views.
        /// </summary>
        public PrincipalsOfficeToClassroomZoneLinkStrategy(ZoneLinkColors colors) :
            base(ZoneType.OFFICE, ZoneType.CLASS, ZoneAssignmentType.CLASSROOMS_TO_PRINCIPALS_OFFICE, colors, true)
        {
        }

        protected override ZoneLinkSubjectSelector ResolveSubjectSelector(
            ZoneLinkHandlerStrategy strategy,
            ZoneType subjectZoneType,
            UnityEngine.Camera referenceCamera)
        {
            // Subject picking goes to a dedicated selector, which also receives the shared colors.
            return new PrincipalOfficeSubjectSelector(strategy, subjectZoneType, referenceCamera, colors);
        }

        private SimpleList<Zone> classroomZones;

        private const string CLASSROOM_PANEL_PREFAB = "ClassroomZoneLinkPanel";

        /// <summary>
        /// Office panels are prepared before classroom panels, and each pass dispatches its own
        /// create requests.
        /// </summary>
        protected override void PrepareMiniPanels()
        {
            PreparePrincipalPanels();
            PrepareClassroomPanels();
        }

        private void PreparePrincipalPanels()
        {
            // Fetched lazily; if the lookup returns null the field stays null, so the next opening
            // tries again.
            if (officeZones == null)
            {
                officeZones = ZoneUtils.GetZonesOfType(ZoneType.OFFICE.Id);
            }

            if (officeZones == null)
            {
                return;
            }

            for (int i = 0; i < officeZones.Count; i++)
            {
                Zone officeZone = officeZones[i];
                // Only principal's offices get a panel, the same test IsSubject applies.
                if (OfficeUtils.IsPrincipalsOffice(officeZone))
                {
                    PreparePrincipalPanel(officeZone);
                }
            }
        }

        private void PreparePrincipalPanel(Zone officeZone)
        {
            // Unusable zones get no panel.
            if (!officeZone.IsUsable)
            {
                return;
            }

            principalToClassroomResolver.Assignee = officeZone;
            Maybe<AssignedZones> assignedZones = principalToClassroomResolver.Zones;

            // No panel is created when the resolver has nothing for this zone.
            if (assignedZones.HasValue)
            {
                CreateZoneLinkPanel parameters = new CreateZoneLinkPanel(PRINCIPAL_PANEL_PREFAB, officeZone, assignedZones.Value);
                ZoneLinkPanelsManager.CREATE_ZONE_LINK_PANEL.Dispatch(parameters);
            }
        }

        private void PrepareClassroomPanels()
        {
            if (classroomZones == null)
            {
                classroomZones = ZoneUtils.GetZonesOfType(ZoneType.CLASS.Id);
            }

            if (classroomZones == null)
            {
                return;
            }

            for (int i = 0; i < classroomZones.Count; i++)
            {
                PrepareClassroomPanel(classroomZones[i]);
            }
        }

        private void PrepareClassroomPanel(Zone classroomZone)
        {
            if (!classroomZone.IsUsable)
            {
                return;
            }

            principalToClassroomResolver.Assignee = classroomZone;
            Maybe<AssignedZones> assignedZones = principalToClassroomResolver.Zones;

            if (assignedZones.HasValue)
            {
                CreateZoneLinkPanel parameters = new CreateZoneLinkPanel(CLASSROOM_PANEL_PREFAB, classroomZone, assignedZones.Value);
                ZoneLinkPanelsManager.CREATE_ZONE_LINK_PANEL.Dispatch(parameters);
            }
        }

        /// <summary>
        /// Narrows the office zones the base class treats as subjects, both for the first selection
        /// and for coloring.
        /// </summary>
        protected override bool IsSubject(Zone zone)
        {
            return OfficeUtils.IsPrincipalsOffice(zone);
        }
    }
}

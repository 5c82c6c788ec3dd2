/*
 * Keeps the bus stop zones and, each time riders are collected, chooses which stop every student
 * still at school waits at. Awake connects the signals and query providers. CollectSchoolBusRiders
 * first resets the waiting counts, then picks a stop for each student: the rightmost valid stop at
 * the drop-off hour, otherwise the stop nearest the student, falling back to the rightmost. A stop
 * is valid for a year level when it is marked valid and serves either all levels or that level.
 * The autoYearLevel field is set by a signal and seeds each new stop, and stops are saved and
 * loaded as BusStop XML elements.
 */
using System.Xml;
using Common;
using Common.Query;
using Common.Serialize;
using Common.Signal;
using Game.Persistence.Foundation;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// Handles the bus stop zone objects.
    /// </summary>
    public class BusStopZoneManager : ZoneComponentManager<BusStop>
    {
        /// <summary>
        /// Serializer that writes the bus stops.
        /// </summary>
        private static readonly InstanceWriter BUS_STOP_WRITER = new InstanceWriter(typeof(BusStop));

        /// <summary>
        /// Loader that reads the bus stops.
        /// </summary>
        private static readonly InstanceLoader BUS_STOP_LOADER = new InstanceLoader(typeof(BusStop));

        /// <summary>
        /// The element name identifier used in the serializer and deserializer.
        /// </summary>
        private const string BUS_STOP = "BusStop";

        /// <summary>
        /// The auto year level for bus stop zones.
        /// </summary>
        private int autoYearLevel = 1;

        protected override void Awake()
        {
            base.Awake();

            GameSignals.CHANGE_BUS_STOP_AUTO_YEAR_LEVEL.AddListener(
                ChangeAutoYearLevel);

            AddSignalListener(GameSignals.COLLECT_SCHOOL_BUS_RIDERS, CollectSchoolBusRiders);
            GameSignals.SCHOOL_BUS_IS_PARKED_AT_BUS_STOP.AddListener(OnBusStopParked);
            AddSignalListener(GameSignals.SCHOOL_BUS_LEFT_THE_SCHOOL, OnSchoolBusLeft);
            AddSignalListener(GameSignals.NOTIFY_STUDENT_LEFT, OnStudentLeft);

            GameQueries.GET_BUS_STOP_AUTO_YEAR_LEVEL.RegisterProvider(
                (_) => autoYearLevel);

            GameQueries.HAS_BUS_STOP_ZONES.RegisterProvider(
                (_) => ComponentCount > 0);

            // Yields -1 when no valid stop exists for the year level, so callers must read a
            // negative id as no stop.
            GameQueries.GET_RIGHTMOST_BUS_STOP_ID_BY_YEAR_LEVEL
                .RegisterProvider((yearLevel) =>
                    GetBusStopByYearLevel(yearLevel)?.ZoneId ?? -1);

            // The -1 result separates an unknown zone id from a known stop with zero waiting
            // students.
            GameQueries.GET_NUMBER_OF_STUDENTS_IN_BUS_STOP.RegisterProvider((zoneId) =>
            {
                BusStop stop = FindWithZoneId(zoneId);

                if (stop is null)
                {
                    return -1;
                }

                return stop.WaitingStudentsCount;
            });

            GameQueries.GET_CURRENT_BUS_STOP_LOCATION_YEAR_LEVEL.RegisterProvider(
                (_) =>
                {
                    // Chains two lookups: the zone id of the current bus stop location, then that
                    // stop's year level. A negative id or an unknown zone both give -1.
                    int zoneId = GameQueries.GET_CURRENT_BUS_STOP_LOCATION_ZONE_ID.Execute();

                    if (zoneId < 0)
                    {
                        return -1;
                    }

                    BusStop busStop = FindWithZoneId(zoneId);
                    return busStop?.YearLevel ?? -1;
                });
        }

        private void CollectSchoolBusRiders(ISignalParameters parameters)
        {
            // Waiting counts on every stop are reset first, because each student still at school
            // is added to a stop again below.
            ResetWaitingStudents();

            ListDictionary<int, Student> allStudents =
                QuerySystem.Query<ListDictionary<int, Student>>
                ("GetAllStudents");

            int studentCount =
                allStudents.ListEntries.Count;

            if (studentCount <= 0)
            {
                return;
            }

            // Drop-off is detected when the current hour equals the configured drop-off hour. Any
            // other hour routes students as a pickup, by distance.
            bool forDroppingOff =
                GameQueries.GET_HOUR.Execute() == SchoolBus.SCHOOL_BUS_DROP_OFF_TIME.Value;

            for (int i = 0; i < studentCount; ++i)
            {
                Student student = allStudents.ListEntries[i];

                // Students who already left are skipped entirely, so their rider zone is not
                // cleared either.
                if (student.LeavingComponent.LeftSchool)
                {
                    continue;
                }

                ResolveBusStopForStudent(student, forDroppingOff);
            }
        }

        private void ResolveBusStopForStudent(Student student, bool forDroppingOff)
        {
            SchoolBusRider rider = student.SchoolBusRider;
            int yearLevel = student.YearLevel;

            // Clear the key in the student component so that the student
            // can be added to the correct bus stop.
            rider.ClearSchoolBusZone();

            // The rider's zone is cleared before this check, so a student whose year level has no
            // free bus slot ends up with no stop at all.
            if (GameQueries.GET_AVAILABLE_SCHOOL_BUS_SLOT_BY_YEAR_LEVEL
                    .Execute(yearLevel) <= 0)
            {
                return;
            }

            BusStop busStop;

            if (forDroppingOff)
            {
                busStop = GetBusStopByYearLevel(yearLevel);
            }
            else
            {
                // For pickup, the stop is chosen by distance from the student's character
                // position.
                busStop = GetNearestBusStopByYearLevel(
                    yearLevel, student.Character);
            }

            if (busStop is null)
            {
                return;
            }

            // Both sides of the link are set: the stop counts the rider, and the rider records its
            // stop.
            busStop.AddWaitingStudent(rider);
            rider.SetBusStop(busStop);

            GameSignals.ASSIGNED_STUDENT_TO_BUS_STOP.Dispatch(yearLevel);

            // Forces the student to replan so that its next actions take the newly assigned stop
            // into account.
            student.ForceReplan();
        }

        private void OnStudentLeft(ISignalParameters parameters)
        {
            // The loop stops at the first stop that holds the rider, so it removes at most one
            // entry.
            Student student = parameters.GetParameter("Student") as Student;

            SchoolBusRider rider = student.SchoolBusRider;
            Assertion.AssertNotNull(rider);

            for (int i = 0; i < Components.Count; ++i)
            {
                BusStop busStop = Components[i];

                if (busStop.ContainsRider(rider))
                {
                    busStop.RemoveWaitingStudent(rider);
                    return;
                }
            }
        }

        private void OnBusStopParked(int zoneId)
        {
            BusStop busStop = FindWithZoneId(zoneId);
            // An unknown zone id is ignored.
            busStop?.ForceReplanStudents();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            // The base removes the listeners added through AddSignalListener; the query providers
            // stay until the next manager registers its own.
            GameSignals.CHANGE_BUS_STOP_AUTO_YEAR_LEVEL.RemoveListener(
                ChangeAutoYearLevel);
            GameSignals.SCHOOL_BUS_IS_PARKED_AT_BUS_STOP.RemoveListener(OnBusStopParked);
        }

        private void ResetWaitingStudents()
        {
            for (int i = 0; i < Components.Count; ++i)
            {
                Components[i].ResetWaitingStudentCount();
            }
        }

        private void OnSchoolBusLeft(ISignalParameters parameters)
        {
            for (int i = 0; i < Components.Count; ++i)
            {
                BusStop busStop = Components[i];
                // Runs for every stop once the bus leaves, not only the stop it parked at.
                busStop.ResetAndReplanStudents();
            }
        }

        /// <summary>
        /// Checks whether a bus stop with a given year level is valid.
        /// </summary>
        private bool IsBusStopValid(BusStop busStop, int yearLevel)
        {
            if (!busStop.Valid)
            {
                return false;
            }

            // Example: a stop with YearLevel 3 and AllLevels false passes only for yearLevel 3.
            // With AllLevels true, it passes for any level.
            if (!busStop.AllLevels && busStop.YearLevel != yearLevel)
            {
                //This bus stop is not for all levels and its year level does
                //not match with the given year level.

                return false;
            }

            return true;
        }

        /// <summary>
        /// Gets the rightmost bus stop with a given year level is valid.
        /// </summary>
        private BusStop GetBusStopByYearLevel(int yearLevel)
        {
            if (ComponentCount <= 0)
            {
                return null;
            }

            //Finds the rightmost bus stop
            //based on the given year level.
            BusStop rightmostBusStop = null;
            int highestCenterX = -1;

            for (int i = 0; i < Components.Count; ++i)
            {
                BusStop busStop = Components[i];

                if (!IsBusStopValid(busStop, yearLevel))
                {
                    continue;
                }

                // Only a strictly larger center x replaces the current pick, so among stops with
                // the same x the first in Components wins. Example: centers at x 4, 9 and 9 select
                // the second stop.
                if (busStop.Zone.Center.x <= highestCenterX)
                {
                    continue;
                }

                rightmostBusStop = busStop;
                highestCenterX = busStop.Zone.Center.x;
            }

            return rightmostBusStop;
        }

        /// <summary>
        /// Gets the nearest bus stop with a given year level is valid.
        /// </summary>
        private BusStop GetNearestBusStopByYearLevel(int yearLevel,
            Character character)
        {
            Tile tile =
                TileUtils.ResolveTile(character.WorldPosition);

            // A character that resolves to no tile gets no stop, and the rightmost fallback below
            // is not tried.
            if (tile is null)
            {
                return null;
            }

            //Finds the nearest bus stop
            //based on the given year level.
            BusStop busStop = null;
            float nearestDistance = float.MaxValue;

            for (int i = 0; i < Components.Count; ++i)
            {
                BusStop otherBusStop = Components[i];

                if (!IsBusStopValid(otherBusStop, yearLevel))
                {
                    continue;
                }

                // Squared distance keeps the same ordering as true distance without taking a
                // square root.
                float sqrDistance = otherBusStop.Zone.Center
                    .SquareDistanceTo(tile.Position);

                // Only a greater distance is skipped, so an equal distance replaces the pick and
                // ties go to the later stop in Components.
                if (sqrDistance > nearestDistance)
                {
                    continue;
                }

                busStop = otherBusStop;
                nearestDistance = sqrDistance;
            }

            if (busStop is null)
            {
                // returns rightmost bus stop if the character
                // could not find a nearer bus stop
                return GetBusStopByYearLevel(yearLevel);
            }

            return busStop;
        }

        protected override void OnNewComponentCreated(BusStop busStop)
        {
            // New stops take the current auto year level, so changing it affects only stops
            // created afterward.
            busStop.Init(autoYearLevel);
        }

        private void ChangeAutoYearLevel(int yearLevel)
        {
            autoYearLevel = yearLevel;
        }

        public override void Serialize(XmlWriter writer)
        {
            for (int i = 0; i < Components.Count; ++i)
            {
                BusStop busStop = Components[i];

                // Each stop is written as its own element so that Deserialize can find it by the
                // BusStop tag.
                BUS_STOP_WRITER.Start(writer);
                BUS_STOP_WRITER.WriteProperties(writer, busStop);
                BUS_STOP_WRITER.End(writer);
            }
        }

        public override void Deserialize(Common.Xml.SimpleXmlNode node)
        {
            // Previously loaded components are cleared first, so loading again does not duplicate
            // stops.
            ClearLoadedComponents();

            int n = node.Children.Count;

            for (int i = 0; i < n; ++i)
            {
                Common.Xml.SimpleXmlNode element =
                    node.Children[i];

                // Child elements with any other tag name are skipped.
                if (!element.TagName.EqualsFast(BUS_STOP))
                {
                    continue;
                }

                BusStop busStop = new BusStop();
                BUS_STOP_LOADER.Load(element, busStop);
                AddToLoadedComponents(busStop);
            }
        }
    }
}

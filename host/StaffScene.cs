using System.Collections.Generic;
using Common;
using Game;
using GoapBrain;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// The staff's part of the scene: the offices' owner, the principal's, accountants' and
    /// lawyers' managers with their staff prefabs and the office staff's domain (early, as the
    /// panels that the office staff unlock ask for the principal when they wake), then the staff
    /// panels: the mass firing toggle, and the accountants' and lawyers' pay and population in
    /// their offices' details.
    /// </summary>
    public static class StaffScene
    {
        /// <summary>The kinds of office staff, as their prefabs, views and staff types name them.</summary>
        public static readonly string[] OFFICE_STAFF = { "Principal", "VicePrincipal", "Accountant", "Lawyer" };

        public static readonly string[] GENDERS = { "Male", "Female" };

        /// <summary>The office staff's goal: to have done what their schedule has them do.</summary>
        public const string OFFICE_STAFF_GOAL = "Worked";

        /// <summary>Seconds of world time that office staff stay put while they have no work.</summary>
        public const float IDLE_DURATION = 10f;

        /// <summary>The sprite sets of the staff's bodies, heads and faces, by kind and gender.</summary>
        public static IEnumerable<string> SpriteSetIds()
        {
            foreach (string gender in GENDERS)
            {
                foreach (string kind in OFFICE_STAFF)
                {
                    yield return kind + gender + "Body";
                }
                yield return "Teacher" + gender + "Head";
                yield return "Generic" + gender + "Face";
            }
        }

        public static GameObject LoadManagers()
        {
            var root = Scene.Create("Staff");
            Scene.Add<OfficeManager>(root);
            var domain = OfficeStaffDomain();

            var principals = Scene.Create("PrincipalManager", root.transform);
            Scene.Add<PrincipalManager>(principals, "pool", Scene.Add<PrefabManager>(principals, "prefabs", new[] {
                OfficeStaffPrefab("Principal", domain, typeof(Principal)),
                OfficeStaffPrefab("VicePrincipal", domain, typeof(Principal)) }));
            var accountants = Scene.Create("AccountantManager", root.transform);
            Scene.Add<AccountantManager>(accountants, "pool", Scene.Add<PrefabManager>(accountants, "prefabs", new[] { OfficeStaffPrefab("Accountant", domain, typeof(Accountant)) }));
            var lawyers = Scene.Create("LawyerManager", root.transform);
            Scene.Add<LawyerManager>(lawyers, "pool", Scene.Add<PrefabManager>(lawyers, "prefabs", new[] { OfficeStaffPrefab("Lawyer", domain, typeof(Lawyer)) }));

            foreach (var go in new[] { principals, accountants, lawyers })
            {
                go.SetActive(true);
            }
            return root;
        }

        public static GameObject LoadPanels()
        {
            var root = Scene.Create("StaffPanels");
            foreach (var go in new[] { MassFiring(root), OfficeStaffInfo(root, "Accountant", GameSignals.OPEN_ACCOUNTANT_OFFICE_DETAILS), OfficeStaffInfo(root, "Lawyer", GameSignals.OPEN_LAWYER_OFFICE_DETAILS) })
            {
                go.SetActive(true);
            }
            return root;
        }

        /// <summary>
        /// The office staff's domain: while their schedule has them work they go to their office
        /// and work there until the work hours end; at lunch they go to a cafeteria, if the lot
        /// has one, until lunch ends; otherwise (before and after work, no office, no cafeteria)
        /// they stay where they are for a while.
        /// </summary>
        public static GoapDomain OfficeStaffDomain()
        {
            var domain = new GoapDomain();
            domain.AddConditionResolver("IsWorkTime", new IsScheduledActivity { activity = new NamedString("activity", "Work") });
            domain.AddConditionResolver("HasOffice", new HasOffice());
            domain.AddConditionResolver("InOffice", new IsInOffice());
            domain.AddConditionResolver("IsLunchTime", new IsScheduledActivity { activity = new NamedString("activity", "Lunch") });
            domain.AddConditionResolver("HasCafeteria", new HasZoneOfType { zoneType = new NamedString("zoneType", ZoneType.CAFETERIA.Id) });
            domain.AddAction("GoToOffice")
                .AddPrecondition("IsWorkTime", true)
                .AddPrecondition("HasOffice", true)
                .AddPrecondition("InOffice", false)
                .AddEffect("InOffice", true)
                .AddAtomAction(new MoveToOffice());
            domain.AddAction("Work")
                .AddPrecondition("IsWorkTime", true)
                .AddPrecondition("InOffice", true)
                .AddEffect(OFFICE_STAFF_GOAL, true)
                .AddAtomAction(new StayWhileScheduled { activity = new NamedString("activity", "Work") });
            domain.AddAction("HaveLunch")
                .AddPrecondition("IsLunchTime", true)
                .AddPrecondition("HasCafeteria", true)
                .AddEffect(OFFICE_STAFF_GOAL, true)
                .AddAtomAction(new MoveToZoneTile { zoneType = new NamedString("zoneType", ZoneType.CAFETERIA.Id) })
                .AddAtomAction(new StayWhileScheduled { activity = new NamedString("activity", "Lunch") });
            domain.AddAction("Rest")
                .AddPrecondition("IsWorkTime", false)
                .AddEffect(OFFICE_STAFF_GOAL, true)
                .AddAtomAction(new Idle { duration = new NamedFloat("duration", IDLE_DURATION) });
            domain.AddAction("WaitForOffice")
                .AddPrecondition("IsWorkTime", true)
                .AddPrecondition("HasOffice", false)
                .AddEffect(OFFICE_STAFF_GOAL, true)
                .AddAtomAction(new Idle { duration = new NamedFloat("duration", IDLE_DURATION) });
            return domain;
        }

        /// <summary>
        /// An office staff character: a body with a head and a face, a schedule, an office, and the
        /// kind's own component.
        /// </summary>
        private static GameObject OfficeStaffPrefab(string kind, GoapDomain domain, System.Type component)
        {
            var prefab = CharactersScene.CharacterPrefab(kind, domain, OFFICE_STAFF_GOAL);
            var view = prefab.GetComponent<CharacterView>();
            Engine.SetField(view, "head", Scene.Child<SpriteRenderer>(prefab, "Head"));
            Engine.SetField(view, "face", Scene.Child<SpriteRenderer>(prefab, "Face"));
            Scene.Add<Schedule>(prefab);
            Scene.Add<OfficeOccupant>(prefab, "staffTypeId", kind);
            Scene.Add(prefab, component.FullName);
            return prefab;
        }

        /// <summary>The staff panel's mass firing toggle, locked until the principal is in a usable office.</summary>
        private static GameObject MassFiring(GameObject root)
        {
            var massFiring = Scene.Create("MassFiring", root.transform);
            var toggle = Scene.Child<Toggle>(massFiring, "MassFiringToggle");
            var lockIcon = Scene.Create("MassFiringLock", massFiring.transform);
            lockIcon.SetActive(true);
            Scene.Add<MassFiringHandler>(massFiring,
                "massFiringToggle", toggle,
                "lockIcon", lockIcon,
                "researchLockIcon", Scene.Create("MassFiringResearchLock", massFiring.transform),
                "selectable", toggle,
                "tooltipDispatcher", Scene.Add<TooltipDispatcher>(massFiring),
                "enabledTooltipKey", "MassFiring/Tooltip",
                "disabledTooltipKey", "MassFiring/NeedsOfficeStaffTooltip");
            return massFiring;
        }

        /// <summary>
        /// What an office's details show of its kind of staff: how many the school has and what
        /// they are paid a day, refreshed as the office is opened.
        /// </summary>
        private static GameObject OfficeStaffInfo(GameObject root, string kind, Common.Signal.Signal openSignal)
        {
            var info = Scene.Create(kind + "Info", root.transform);
            Scene.Add<SalaryDisplay>(info, "openSignal", openSignal.Name, "salary", Scene.Child<Text>(info, kind + "Salary"), "staff", kind);
            var population = Scene.Child<Text>(info, kind + "Population");
            Component manager = kind == "Accountant" ? Engine.FindObjectOfType<AccountantManager>() : Engine.FindObjectOfType<LawyerManager>();
            Scene.Add(info, kind + "PopulationDisplay", "manager", manager, "populationLabel", population);
            return info;
        }
    }
}

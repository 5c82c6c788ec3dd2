/*
 * Holds the running game's funds, prestige and SchoolData in one component. Other code reads them
 * through the query providers registered in Awake and changes funds and prestige through signal
 * listeners, which OnDestroy removes again. The inspector values of funds and prestige are copied
 * once in Awake as a new school's starting values, which Load restores. Serialize and Deserialize
 * use the same six attributes, so a saved school reads back as it was written.
 */
using System.Xml;
using Common;
using Common.Query;
using Common.Xml;
using Common.Signal;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// Owns the school of the running game: its data, funds and prestige. Answers "GetSchoolData",
    /// GET_FUNDS and GET_CURRENT_PRESTIGE_VALUE, and changes funds and prestige on their signals.
    /// </summary>
    public class SchoolManager : AcademiaComponent
    {
        /// <summary>
        /// The inspector value is a new school's starting funds; at run time it holds the current
        /// balance.
        /// </summary>
        [SerializeField]
        private int funds;

        [SerializeField]
        private int prestige;

        /// <summary>
        /// The resolver hands out this object itself, so a name and motto that a caller writes into
        /// it are what Serialize later saves.
        /// </summary>
        private readonly SchoolData schoolData = new SchoolData();

        private int startingFunds;
        private int startingPrestige;

        private void Awake()
        {
            // Copied before any listener can change the fields, so Load always returns to the
            // inspector values.
            startingFunds = funds;
            startingPrestige = prestige;
            QuerySystem.RegisterResolver("GetSchoolData", request => schoolData);
            // Each provider reads its field at query time, so answers follow every later change.
            GameQueries.IS_SANDBOX_MODE.RegisterProvider(a => schoolData.SandboxMode);
            GameQueries.GET_FUNDS.RegisterProvider(a => funds);
            GameQueries.GET_CURRENT_PRESTIGE_VALUE.RegisterProvider(a => prestige);
            GameQueries.GET_SCHOOL_NAME.RegisterProvider(a => schoolData.Name);

            GameSignals.ADD_FUNDS.AddListener(AddFunds);
            GameSignals.USE_FUNDS.AddListener(UseFunds);
            GameSignals.SET_FUNDS.AddListener(SetFunds);
            GameSignals.ADD_PRESTIGE.AddListener(AddPrestige);
            GameSignals.SUBTRACT_PRESTIGE.AddListener(SubtractPrestige);
            GameSignals.SET_PRESTIGE.AddListener(SetPrestige);
            GameSignals.SET_SCHOOL_PET_DATA_ID.AddListener(SetPetDataId);
        }

        private void OnDestroy()
        {
            // Removal matches by delegate, and these method groups equal the ones added in Awake.
            GameSignals.ADD_FUNDS.RemoveListener(AddFunds);
            GameSignals.USE_FUNDS.RemoveListener(UseFunds);
            GameSignals.SET_FUNDS.RemoveListener(SetFunds);
            GameSignals.ADD_PRESTIGE.RemoveListener(AddPrestige);
            GameSignals.SUBTRACT_PRESTIGE.RemoveListener(SubtractPrestige);
            GameSignals.SET_PRESTIGE.RemoveListener(SetPrestige);
            GameSignals.SET_SCHOOL_PET_DATA_ID.RemoveListener(SetPetDataId);
        }

        private void AddFunds(FundParameters parameters)
        {
            funds += parameters.amount;
        }

        private void UseFunds(FundParameters parameters)
        {
            // Not clamped: 100 funds less a use of 150 leaves -50.
            funds -= parameters.amount;
        }

        private void SetFunds(int value)
        {
            funds = value;
        }

        private void AddPrestige(DeltaPrestige parameter)
        {
            prestige += parameter.amount;
        }

        private void SubtractPrestige(DeltaPrestige parameter)
        {
            // Prestige is not clamped either and can fall below zero.
            prestige -= parameter.amount;
        }

        private void SetPrestige(int value)
        {
            prestige = value;
        }

        /// <summary>
        /// A load begins from a new school's funds and prestige: the new school's lot has none of
        /// its own, and a save's replace them.
        /// </summary>
        public override void Load()
        {
            funds = startingFunds;
            prestige = startingPrestige;
        }

        /// <summary>
        /// Saves the funds, the prestige and the school's data.
        /// </summary>
        public override void Serialize(XmlWriter writer)
        {
            writer.WriteAttributeString("Funds", funds.ToString());
            writer.WriteAttributeString("Prestige", prestige.ToString());
            writer.WriteAttributeString("Name", schoolData.Name);
            writer.WriteAttributeString("Motto", schoolData.Motto);
            writer.WriteAttributeString("SandboxMode", schoolData.SandboxMode.ToString());
            // A school with no pet is written as an empty string, which Deserialize turns back
            // into null.
            writer.WriteAttributeString("PetDataId", schoolData.PetDataId ?? string.Empty);
        }

        public override void Deserialize(SimpleXmlNode node)
        {
            funds = node.GetAttributeAsInt("Funds");
            prestige = node.GetAttributeAsInt("Prestige");
            schoolData.Name = node.GetAttribute("Name");
            schoolData.Motto = node.GetAttribute("Motto");
            schoolData.SandboxMode = node.GetAttributeAsBool("SandboxMode");
            string petDataId = node.GetAttribute("PetDataId");
            schoolData.PetDataId = string.IsNullOrEmpty(petDataId) ? null : petDataId;
        }

        /// <summary>
        /// The pet chosen for a new game, which the pets' manager reads after a load.
        /// </summary>
        private void SetPetDataId(ISignalParameters parameters)
        {
            // A value that is not a string makes the cast throw; a null value leaves the school
            // with no pet.
            schoolData.PetDataId = (string)parameters.GetParameter("PetDataId");
        }
    }
}

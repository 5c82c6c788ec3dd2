using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using Common.Xml;

namespace Game
{
    /// <summary>
    /// What hears a character fall sick or get well.
    /// </summary>
    public interface IHealthObserver
    {
        void IsSickChanged(bool isSick);
    }

    /// <summary>
    /// A character's health: full, less the harm that each cause has done to it, and whether it
    /// is sick (which the health system makes it; its observers hear each change).
    /// </summary>
    public class Health : AcademiaComponent
    {
        public const float MAX = 100f;

        private readonly Dictionary<HealthDamageCause, HealthDamage> damages = new Dictionary<HealthDamageCause, HealthDamage>();
        private readonly List<IHealthObserver> observers = new List<IHealthObserver>();
        private float baseValue = MAX;

        private void Awake()
        {
            ResetStates();
        }

        public override void ResetStates()
        {
            IsSentToAmbulance = false;
            IsSick = false;
            RecoverAtHomeStarted = false;
            baseValue = MAX;
            IsInClinic = false;
            StayAtHomeAfterAmbulance = false;
            damages.Clear();
            foreach (HealthDamageCause cause in HealthDamageCause.ALL)
            {
                damages[cause] = new HealthDamage();
            }
        }

        public IReadOnlyDictionary<HealthDamageCause, HealthDamage> HealthDamageCauseMap => damages;

        public bool IsSick { get; private set; }

        /// <summary>
        /// Whether it is on the list of the ambulance that was called for the sick.
        /// </summary>
        public bool IsSentToAmbulance { get; set; }

        /// <summary>
        /// Whether it is being treated at the clinic.
        /// </summary>
        public bool IsInClinic { get; set; }

        /// <summary>
        /// Whether it stays home to recover after the ambulance took it.
        /// </summary>
        public bool StayAtHomeAfterAmbulance { get; set; }

        public void AddObserver(IHealthObserver observer)
        {
            observers.Add(observer);
        }

        public int TotalHealthDamage
        {
            get
            {
                int total = 0;
                foreach (HealthDamage damage in damages.Values)
                {
                    total += damage.Damage;
                }
                return total;
            }
        }

        /// <summary>
        /// What is left of its health: what it was set to (full at first) less the harm done.
        /// </summary>
        public float InternalValue
        {
            get => UnityEngine.Mathf.Max(0f, baseValue - TotalHealthDamage);
            set => baseValue = value + TotalHealthDamage;
        }

        /// <summary>
        /// Whether it went home to recover (its sickness is then counted at home).
        /// </summary>
        public bool RecoverAtHomeStarted { get; private set; }

        /// <summary>
        /// It falls sick once its health has run out.
        /// </summary>
        public void DoSicknessCheck()
        {
            if (!IsSick && InternalValue <= 0f)
            {
                SetSick(true);
            }
        }

        /// <summary>
        /// Makes it sick, if it is not yet, and tells that it got sick (STUDENT_GOT_SICK).
        /// </summary>
        public void TriggerSickness()
        {
            SetSick(true);
            GameSignals.STUDENT_GOT_SICK.Dispatch(new CharacterParameter(gameObject));
        }

        /// <summary>
        /// It goes home to recover there (STUDENT_STARTED_RECOVERY_AT_HOME).
        /// </summary>
        public void StartRecoveryAtHome()
        {
            RecoverAtHomeStarted = true;
            GameSignals.STUDENT_STARTED_RECOVERY_AT_HOME.Dispatch(new CharacterParameter(gameObject));
        }

        /// <summary>
        /// It gets well, with full health (STUDENT_GOT_CURED).
        /// </summary>
        public void Cure()
        {
            baseValue = MAX;
            RecoverAtHomeStarted = false;
            IsSentToAmbulance = false;
            SetSick(false);
            GameSignals.STUDENT_GOT_CURED.Dispatch(new CharacterParameter(gameObject));
        }

        private void SetSick(bool isSick)
        {
            if (IsSick == isSick)
            {
                return;
            }
            IsSick = isSick;
            foreach (IHealthObserver observer in observers)
            {
                observer.IsSickChanged(isSick);
            }
        }

        /// <summary>
        /// The id of the cause that has done it the most harm (the first of them).
        /// </summary>
        public int GetHighestDamageCauseId()
        {
            HealthDamageCause highest = HealthDamageCause.ALL[0];
            foreach (HealthDamageCause cause in HealthDamageCause.ALL)
            {
                if (damages[cause].Damage > damages[highest].Damage)
                {
                    highest = cause;
                }
            }
            return highest.IntId;
        }

        /// <summary>
        /// Whether nothing is harming it, so that it can only mend.
        /// </summary>
        public bool Increasing => TotalHealthDamage == 0;

        /// <summary>
        /// Saves the harm of each cause, what its health was set to, whether it is sick and home
        /// to recover, and its part with the ambulance, as attributes of the student's element.
        /// </summary>
        public override void Serialize(XmlWriter writer)
        {
            var values = new List<string>();
            foreach (HealthDamageCause cause in HealthDamageCause.ALL)
            {
                values.Add(damages[cause].Damage.ToString());
            }
            writer.WriteAttributeString("HealthDamages", string.Join(";", values));
            writer.WriteAttributeString("HealthBase", baseValue.ToString(CultureInfo.InvariantCulture));
            writer.WriteAttributeString("Sick", IsSick.ToString());
            writer.WriteAttributeString("RecoveringAtHome", RecoverAtHomeStarted.ToString());
            writer.WriteAttributeString("SentToAmbulance", IsSentToAmbulance.ToString());
            writer.WriteAttributeString("StayAtHomeAfterAmbulance", StayAtHomeAfterAmbulance.ToString());
        }

        /// <summary>
        /// A sick student falls sick again and goes home again as it did in the game, so that
        /// those who count the sick (STUDENT_GOT_SICK, STUDENT_STARTED_RECOVERY_AT_HOME) count it.
        /// The ambulance keeps no list through a load, so only one it has taken stays sent to it;
        /// one still waiting for it can be sent again.
        /// </summary>
        public override void Deserialize(SimpleXmlNode node)
        {
            string[] values = node.GetAttribute("HealthDamages").Split(';');
            foreach (HealthDamageCause cause in HealthDamageCause.ALL)
            {
                damages[cause].Damage = int.Parse(values[cause.IntId]);
            }
            baseValue = node.GetAttributeAsFloat("HealthBase");
            StayAtHomeAfterAmbulance = node.GetAttributeAsBool("StayAtHomeAfterAmbulance");
            IsSentToAmbulance = node.GetAttributeAsBool("SentToAmbulance") && StayAtHomeAfterAmbulance;
            if (node.GetAttributeAsBool("Sick"))
            {
                TriggerSickness();
            }
            if (node.GetAttributeAsBool("RecoveringAtHome"))
            {
                StartRecoveryAtHome();
            }
        }
    }
}

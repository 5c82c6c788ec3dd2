using Common;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// Defines student tinter.
    /// </summary>
    [RequireComponent(typeof(Delinquency))]
    [RequireComponent(typeof(Health))]
    [RequireComponent(typeof(CharacterView))]
    public class CharacterTinter : AcademiaComponent, IHealthObserver
    {
        /// <summary>
        /// The tint color for sick characters.
        /// </summary>
        private static readonly Color32 SICK_COLOR =
            new Color32(130, 255, 81, 255);

        /// <summary>
        /// The tint color for delinquent characters.
        /// </summary>
        private static readonly Color32 DELINQUENT_COLOR =
            new Color32(255, 130, 81, 255);

        /// <summary>
        /// The character view.
        /// </summary>
        private CharacterView characterView;

        /// <summary>
        /// The health component.
        /// </summary>
        private Health health;

        /// <summary>
        /// The delinquency component.
        /// </summary>
        private Delinquency delinquency;

        /// <summary>
        /// Caches components
        /// </summary>
        private void Awake()
        {
            // Gets character view.
            characterView = this.GetRequiredComponent<CharacterView>();

            // Gets health.
            health = this.GetRequiredComponent<Health>();
            // Observers are added but never removed in the shown code.
            health.AddObserver(this);

            // Sets delinquency.
            delinquency = this.GetRequiredComponent<Delinquency>();
            delinquency.AddDelinquencyActiveValueObserver
                (OnDelinquencyActiveValueChanged);
            delinquency.AddDelinquencyTypeIntValueObserver
                (OnDelinquencyTypeIntValueChanged);
        }

        /// <summary>
        /// Reset the sprite color on is sick changed.
        /// </summary>
        public void IsSickChanged(bool isSick)
        {
            ResolveTintColor();
        }

        /// <summary>
        /// Reset the sprite color when delinquency active value changes
        /// </summary>
        /// <param name="flag">Active or not</param>
        private void OnDelinquencyActiveValueChanged(bool flag)
        {
            ResolveTintColor();
        }

        /// <summary>
        /// Reset the sprite color when delinquency type int value changes
        /// </summary>
        /// <param name="value">value of the delinquency type of the character</param>
        private void OnDelinquencyTypeIntValueChanged(int value)
        {
            ResolveTintColor();
        }

        /// <summary>
        /// Resolves the current tint color of the character based on the state.
        /// </summary>
        private void ResolveTintColor()
        {
            // Delinquencies are prioritized.
            if (delinquency.Active
                    && delinquency.DelinquencyTypeInt
                        != DelinquencyType.NONE.Id)
            {
                characterView.SetTintColor(DELINQUENT_COLOR);
                PrepareAndPlayEffect("DelinquentSmokeEffect");
                return;
            }

            if (health.IsSick)
            {
                characterView.SetTintColor(SICK_COLOR);
                PrepareAndPlayEffect("SicknessEffect");
                return;
            }

            // With neither state, the tint goes back to white and any effect is recycled.
            characterView.SetTintColor(ColorUtils.WHITE);
            StopEffect();
        }

        private void StopEffect()
        {
            Option<VisualEffect> existingEffect = characterView.VisualEffect;
            existingEffect.Match(default(TimedRecycleVisualEffectMatcher));
            characterView.VisualEffect = Option<VisualEffect>.NONE;
        }

        private void PrepareAndPlayEffect(string prefabName)
        {
            // Any current effect is always recycled first, so the check that follows always
            // requests a fresh effect of the given prefab.
            StopEffect();

            if (characterView.VisualEffect.IsNone)
            {
                VisualEffect visualEffect =
                    VisualEffectsManager.REQUEST_VISUAL_EFFECT.Execute(
                        new RequestVisualEffect(prefabName));
                // AsOption gives NONE for a null result, and in that case OnNone does nothing.
                characterView.VisualEffect = Option<VisualEffect>.AsOption(visualEffect);
            }

            // Matching
            characterView.VisualEffect.Match(new PlayEffect(characterView));
        }

        private readonly struct PlayEffect : IOptionMatcher<VisualEffect>
        {
            /// <summary>
            /// The selected character's character view.
            /// </summary>
            private readonly CharacterView owner;

            public PlayEffect(CharacterView owner)
            {
                this.owner = owner;
            }

            public void OnSome(VisualEffect effect)
            {
                Transform effectTransform = effect.transform;
                // The effect is attached to the head so that it moves with the character; local
                // position and rotation are reset to sit exactly on it.
                effectTransform.parent = owner.HeadTransform;
                effectTransform.localPosition = Vector3.zero;
                effectTransform.localRotation = Quaternion.identity;
                effect.Play();
            }

            public void OnNone()
            {
                //Do Nothing
            }
        }
    }
}

/*
 * Build selector for staff that can show a composed character portrait in place of its icon image.
 * Every selector refreshes its tooltip on APPLY_SPECIAL_PRINCIPAL_EFFECTS. A SpecialPrincipal
 * selector also skips the default icon and, on that signal, shows either an image by id or a
 * portrait built from sprite sets.
 */
using Common;
using Common.Signal;
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
	public class StaffBuildSelector : BuildSelector
	{
		[SerializeField]
		private CharacterUiPortrait characterUiPortrait;
		private const string SPECIAL_PRINCIPAL = "SpecialPrincipal";
		CharacterSpriteSet headSet;
		CharacterSpriteSet faceSet;
		CharacterSpriteSet bodySet;
		public override void Init(BuildSelectorObject buildSelectorObject, ToggleGroup toggleGroup)
		{
			SetCharacterPortraitVisibility(false);
			base.Init(buildSelectorObject, toggleGroup);
			GameSignals.APPLY_SPECIAL_PRINCIPAL_EFFECTS.AddListener(OnApplySpecialPrincipalEffects);
			AddSpecialPrincipalListener();
		}
		private void OnApplySpecialPrincipalEffects(ISignalParameters parameters)
		{
			UpdateTooltip();
		}
		public override void InitIconImage()
		{
			if (BuildSelectorObject.Type == SPECIAL_PRINCIPAL)
			{
				return;
			}
			base.InitIconImage();
		}
		private void AddSpecialPrincipalListener()
		{
			if (!string.IsNullOrEmpty(BuildSelectorObject.Type) && BuildSelectorObject.Type.EqualsFast(SPECIAL_PRINCIPAL))
			{
				GameSignals.APPLY_SPECIAL_PRINCIPAL_EFFECTS.AddListener(OnSelectSpecialPrincipal);
			}
		}
		/// <summary>
		/// The portrait and the raw icon image are never shown together: enabling one disables the
		/// other.
		/// </summary>
		private void SetCharacterPortraitVisibility(bool state)
		{
			characterUiPortrait.gameObject.SetActive(state);
			SelectorRawImage.enabled = !state;
		}
		private void OnSelectSpecialPrincipal(ISignalParameters parameters)
		{
			string imageId = GameQueries.GET_SPECIAL_PRINCIPAL_IMAGE_ID.Execute();
			// Without an image id, the portrait is built from the special principal item's sprite
			// set ids.
			if (string.IsNullOrEmpty(imageId))
			{
				SpecialPrincipalItem characterImageIds = GameQueriesSpecialPrincipal.GET_SPECIAL_PRINCIPAL_ITEM.Execute();
				// If the head or face id is missing, only the body set is used, as a unique
				// character; otherwise the down-facing sprites of all three sets are combined.
				if (string.IsNullOrEmpty(characterImageIds.HeadId) || string.IsNullOrEmpty(characterImageIds.FaceSetId))
				{
					characterUiPortrait.UpdateDisplayAsUniqueCharacter(characterImageIds.BodySetId);
				}
				else
				{
					bodySet = CharacterSpritesManager.GetCharacterSpriteSet(characterImageIds.BodySetId);
					headSet = CharacterSpritesManager.GetCharacterSpriteSet(characterImageIds.HeadId);
					faceSet = CharacterSpritesManager.GetCharacterSpriteSet(characterImageIds.FaceSetId);
					
					characterUiPortrait.UpdateDisplay(faceSet.DownSpriteId, headSet.DownSpriteId, bodySet.DownSpriteId);
				}
				
				SetCharacterPortraitVisibility(true);
				return;
			}
			SetCharacterPortraitVisibility(false);
			InitIconImage(imageId);
		}
	}
}

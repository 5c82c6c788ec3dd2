/*
 * Draws a teacher's thumbnail: name, degree medals, trait and a portrait cut from a packed sprite
 * atlas. UpdateDisplay stores the data, resolves its sprite sets and then draws the portrait from
 * them. Ordinary teachers use face, head and body layers, while unique ones use only the body. The
 * atlas is fetched lazily, and only once sprites report as packed, so an early call draws no
 * portrait and a later call tries again. Turning the thumbnail's toggle on announces its teacher
 * as the selected available teacher.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Common;
using Common.Signal;
using Game;

namespace Game
{
    class TeacherThumbnailDisplay : AcademiaComponent
    {
        [SerializeField]
        private GameObject[] degreeMedals = null;
        [SerializeField]
        private Text nameLabel = null;
        [SerializeField]
        private RawImage faceImage = null;
        [SerializeField]
        private RawImage headImage = null;
        [SerializeField]
        private RawImage bodyImage = null;
        [SerializeField]
        private TeacherTraitDisplay teacherTraitDisplay = null;

        private TeacherData teacherData;
        private bool isUnique;
        /// <summary>
        /// Null until LoadTextures succeeds; each drawing method checks it before it sets uv rects.
        /// </summary>
        private Texture2D packedAtlas;

        private void Start()
        {
            Assertion.Assert(degreeMedals.Length > 0);
	        Assertion.AssertNotNull(nameLabel);
            Assertion.AssertNotNull(faceImage);
            Assertion.AssertNotNull(headImage);
            Assertion.AssertNotNull(bodyImage);
            Assertion.AssertNotNull(teacherTraitDisplay);
        }

        private bool LoadTextures()
        {
            bool spritesPacked = GameQueries.ARE_SPRITES_PACKED.Execute();
            // Returns false and leaves packedAtlas null while sprites are not yet packed, so the
            // next draw tries again.
            if(!spritesPacked)
                return spritesPacked;

            packedAtlas = GameQueries.GET_PACKED_ATLAS.Execute();
            // All three images share the one atlas texture, and each layer picks its sprite
            // through its uvRect.
            bodyImage.texture = packedAtlas;
            faceImage.texture = packedAtlas;
            headImage.texture = packedAtlas;
            return true;
        }

        private void UpdatePortrait()
        {
            if (packedAtlas == null)
            {
                if(!LoadTextures())
                    return;
            }

            if (isUnique)
            {
                UpdateDisplayAsUniqueCharacter(teacherData.BodySet.DownSpriteId);
            }
            else
            {
                // The face and head images are enabled here, and UpdateDisplay reactivates their
                // GameObjects, undoing the deactivation left by a previous unique teacher.
                headImage.enabled = true;
                faceImage.enabled = true;
                UpdateDisplay(teacherData.FaceSet.DownSpriteId,
                              teacherData.HeadSet.DownSpriteId,
                              teacherData.BodySet.DownSpriteId);
            }
        }

        private void UpdateDisplay(string faceSpriteId, string headSpriteId, string bodySpriteId)
        {
            if (packedAtlas == null && !LoadTextures())
                return;

            faceImage.gameObject.Activate();
            headImage.gameObject.Activate();

            var faceTextureEntry = PackedTextureManager.GetPackedTextureEntry(faceSpriteId);
            faceImage.uvRect = faceTextureEntry.UvRect;

            var headTextureEntry = PackedTextureManager.GetPackedTextureEntry(headSpriteId);
            headImage.uvRect = headTextureEntry.UvRect;

            var bodyTextureEntry = PackedTextureManager.GetPackedTextureEntry(bodySpriteId);
            bodyImage.uvRect = bodyTextureEntry.UvRect;
        }

        private void UpdateDisplayAsUniqueCharacter(string bodySpriteId)
        {
            if (packedAtlas == null && !LoadTextures())
                return;
            
            faceImage.gameObject.Deactivate();
            headImage.gameObject.Deactivate();

            var bodyTextureEntry = PackedTextureManager.GetPackedTextureEntry(bodySpriteId);
            bodyImage.uvRect = bodyTextureEntry.UvRect;
        }

        public void UpdateDisplay(TeacherData data)
        {
            // A null teacher is ignored, and the previous teacher stays on display.
            if (data == null)
			{
                return;
			}

			teacherData = data;
            isUnique = data.IsUnique;

            // With no fixed name, the full name is built from the first and last name ids.
            if (string.IsNullOrEmpty(data.Name))
            {
                nameLabel.text = CharacterUtils.CreateLocalizedFullNameFromIds(data.FirstName, data.LastName, data.Gender.Id);
            }
            else
            {
                nameLabel.text = CharacterUtils.GetLocalizedName(data.Name, data.Gender.Id);
            }

            UpdateDegreeDisplay(data.Degree);
			// UpdateView must run before UpdatePortrait, which reads the sprite sets it assigns.
			UpdateView();
			UpdatePortrait();
            teacherTraitDisplay.UpdateDisplay(data.TraitIndex);
		}
		
		private void UpdateView()
		{
			// The resolved sprite sets are written back onto the TeacherData object itself; unique
			// characters get only a body set.
			if (!isUnique)
			{
				Assertion.AssertNotEmpty(teacherData.HeadId);
				teacherData.HeadSet = CharacterSpritesManager.GetCharacterSpriteSet(teacherData.HeadId);

				Assertion.AssertNotEmpty(teacherData.FaceId);
				teacherData.FaceSet = CharacterSpritesManager.GetCharacterSpriteSet(teacherData.FaceId);
			}

			Assertion.AssertNotEmpty(teacherData.BodyId);
			teacherData.BodySet = CharacterSpritesManager.GetCharacterSpriteSet(teacherData.BodyId);
		}

        private void UpdateDegreeDisplay(TeacherDegree degree)
        {
            int intDegree = degree.IntValue;

            for(int i = 0; i < degreeMedals.Length; i++)
            {
                degreeMedals[i].SetActive(false);
            }

            // The lit medals are indices startValue to degree minus 1. Degree 2 lights medals 0
            // and 1, degree 4 lights only medal 3, and degree 5 lights 3 and 4, so degreeMedals
            // needs at least degree entries.
            int startValue = 0;

            if (intDegree >= 4)
                startValue = 3;
            
            for (int i = startValue; i < intDegree; i++)
            {
                degreeMedals[i].SetActive(true);
            }
        }

        public void ToggleValue(bool flag)
        {
            // A selection is sent only when the toggle turns on and a teacher has already been
            // shown. The shared signal's parameters are cleared before the teacher is added.
            if (flag)
			{
				if (teacherData == null)
				{
					return;
				}

				Signal selectAvailableTeacher = GameSignals.SELECT_AVAILABLE_TEACHER;
				selectAvailableTeacher.ClearParameters();
				selectAvailableTeacher.AddParameter("TeacherData", teacherData);
				selectAvailableTeacher.Dispatch();
            }
        }
    }
}

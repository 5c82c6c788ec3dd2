/*
 * One row of a save-file list. Init shows a file's name and modified date and joins the row's
 * toggle to a group, and switching the toggle on dispatches SELECT_SAVE_SLOT with that name. Show
 * activates the row, and Recycle hands it back through the SwarmItem component that Awake
 * requires.
 */
using Common;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
    class PersistenceItemRow : AcademiaComponent
    {
        [SerializeField]
        private Text nameLabel;

        [SerializeField]
        private Text dateLabel;

        [SerializeField]
        private Toggle toggle;

        private string fileName;
        private DateTime modifiedDate;

        private SwarmItem swarm;
        private Transform selfTransform;

        void Awake()
        {
            Assertion.AssertNotNull(nameLabel);
            Assertion.AssertNotNull(dateLabel);
            Assertion.AssertNotNull(toggle);

            // Asserted here because Recycle depends on this component.
            swarm = GetComponent<SwarmItem>();
            Assertion.AssertNotNull(swarm);

            selfTransform = transform;
        }

        public void Init(string fileName, DateTime modifiedDate, ToggleGroup group)
        {
            this.fileName = fileName;
            this.modifiedDate = modifiedDate;
            nameLabel.text = this.fileName;
            dateLabel.text = TextUtils.FormatDateToCurrentCulture(modifiedDate);
            toggle.group = group;

        }

        public Transform SelfTransform
        {
            get { return selfTransform; }
        }

        public string FileName
        {
            get { return fileName; }
        }

        public void Show()
        {
            gameObject.Activate();
        }

        public void Recycle()
        {
            swarm.Recycle();
        }

        /// <summary>
        /// A row with no file name sends nothing, so an empty name is never dispatched as a
        /// selection.
        /// </summary>
        public void Select()
        {
            if (string.IsNullOrEmpty(fileName))
            {
                return;
            }

            var signal = GameSignals.SELECT_SAVE_SLOT;
            signal.ClearParameters();
            signal.AddParameter("Name", fileName);
            signal.Dispatch();
        }

        /// <summary>
        /// Write-only, for the toggle's value callback: turning it on selects, and turning it off
        /// does nothing.
        /// </summary>
        public bool Toggle
        {
            set
            {
                if (value)
                {
                    Select();
                }
            }
        }

        public DateTime ModifiedDate
        {
            get { return modifiedDate; }
        }

        /// <summary>
        /// Moves the row to the end of its parent's children, so calling it row by row arranges
        /// rows in call order.
        /// </summary>
        public void SetAsLastSibling()
        {
            selfTransform.SetAsLastSibling();
        }
    }
}

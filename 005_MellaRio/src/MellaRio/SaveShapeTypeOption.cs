namespace MellaRio
{
    /// <summary>
    /// The save options about shape type.
    /// </summary>
    public class SaveShapeTypeOption
    {
        /// <summary>
        /// Every kind starts switched on, so a fresh instance saves all shape types and SaveAll
        /// reads true until some flag is cleared.
        /// </summary>
        private bool savePicture = true;
        private bool saveTextBox = true;
        private bool saveButton = true;
        private bool saveCheckBox = true;
        private bool saveRadioButton = true;
        private bool saveGroupBox = true;
        private bool saveLabel = true;
        private bool saveListBox = true;
        private bool saveComboBox = true;
        private bool saveArc = true;
        private bool saveLine = true;
        private bool saveOval = true;
        private bool saveRectangle = true;
        private bool savePrstGomShape = true;
        private bool saveDml = true;
        private bool saveGroupShape = true;
        /// <summary>
        /// Holds the last computed or assigned combined value; it is not an independent switch and
        /// has no effect apart from what the SaveAll getter and setter write into it.
        /// </summary>
        private bool saveAll = true;

        /// <summary>
        /// No setup is needed because all flags are initialised to true by their field
        /// declarations.
        /// </summary>
        public SaveShapeTypeOption()
        {
        }

        /// <summary>
        /// Gets or sets a value indicating whether save group shape or not.
        /// </summary>
        public bool SaveGroupShape
        {
            // Plain field access with no side effects; unlike SaveAll, reading this never changes
            // any stored flag.
            get
            {
                return saveGroupShape;
            }
            set
            {
                saveGroupShape = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether save picture or not.
        /// </summary>
        public bool SavePicture
        {
            get
            {
                return savePicture;
            }
            set
            {
                savePicture = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether save text box or not.
        /// </summary>
        public bool SaveTextBox
        {
            get
            {
                return saveTextBox;
            }
            set
            {
                saveTextBox = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether save button or not.
        /// </summary>
        public bool SaveButton
        {
            get
            {
                return saveButton;
            }
            set
            {
                saveButton = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether save check box or not.
        /// </summary>
        public bool SaveCheckBox
        {
            get
            {
                return saveCheckBox;
            }
            set
            {
                saveCheckBox = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether save radio button or not.
        /// </summary>
        public bool SaveRadioButton
        {
            get
            {
                return saveRadioButton;
            }
            set
            {
                saveRadioButton = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether save group box or not.
        /// </summary>
        public bool SaveGroupBox
        {
            get
            {
                return saveGroupBox;
            }
            set
            {
                saveGroupBox = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether save label or not.
        /// </summary>
        public bool SaveLabel
        {
            get
            {
                return saveLabel;
            }
            set
            {
                saveLabel = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether save list box or not.
        /// </summary>
        public bool SaveListBox
        {
            get
            {
                return saveListBox;
            }
            set
            {
                saveListBox = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether save combo box or not.
        /// </summary>
        public bool SaveComboBox
        {
            get
            {
                return saveComboBox;
            }
            set
            {
                saveComboBox = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether save arc or not.
        /// </summary>
        public bool SaveArc
        {
            get
            {
                return saveArc;
            }
            set
            {
                saveArc = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether save line or not.
        /// </summary>
        public bool SaveLine
        {
            get
            {
                return saveLine;
            }
            set
            {
                saveLine = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether save oval or not.
        /// </summary>
        public bool SaveOval
        {
            get
            {
                return saveOval;
            }
            set
            {
                saveOval = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether save rectangle or not.
        /// </summary>
        public bool SaveRectangle
        {
            get
            {
                return saveRectangle;
            }
            set
            {
                saveRectangle = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether save prst gom shape or not.
        /// </summary>
        public bool SavePrstGomShape
        {
            get
            {
                return savePrstGomShape;
            }
            // Affects only this one kind; SaveAll will read false afterwards if value is false.
            set
            {
                savePrstGomShape = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether save dml or not.
        /// </summary>
        public bool SaveDml
        {
            get
            {
                return saveDml;
            }
            set
            {
                saveDml = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether save all or not.
        /// </summary>
        public bool SaveAll
        {
            get
            {
                // The getter recomputes saveAll from the sixteen per-kind flags on every read, so
                // it reports true only while every one of them is true; clearing any single kind
                // makes SaveAll read false even though the stored field was last set true.
                saveAll = false;
                // The sixteen flags listed here must match the sixteen assigned in the setter; a
                // new shape kind added to only one of the two lists would let SaveAll read true
                // while that kind is off, or leave it untouched by a bulk set.
                if (savePicture && saveTextBox && saveButton && saveCheckBox && saveRadioButton && saveGroupBox && saveLabel && saveListBox && saveComboBox && saveArc && saveLine && saveOval && saveRectangle && savePrstGomShape && saveDml && saveGroupShape)
                {
                    saveAll = true;
                }
                return saveAll;
            }
            set
            {
                // Setting SaveAll overwrites every per-kind flag, so any earlier choice for a
                // single kind is lost; to save all but one kind, set SaveAll first and then switch
                // that kind off.
                saveGroupShape = value;
                savePicture = value;
                saveTextBox = value;
                saveButton = value;
                saveCheckBox = value;
                saveRadioButton = value;
                saveGroupBox = value;
                saveLabel = value;
                saveListBox = value;
                saveComboBox = value;
                saveArc = value;
                saveLine = value;
                saveOval = value;
                saveRectangle = value;
                savePrstGomShape = value;
                saveDml = value;
                // Stored only for consistency; the getter never reads this value back, since it
                // derives the result from the other flags.
                saveAll = value;
            }
        }
    }
}

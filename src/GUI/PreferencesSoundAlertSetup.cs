/*
 * Lets the user pick one of the five standard Windows system sounds, or none, as a quote control's
 * alert. SoundComboBoxItem pairs a caption with a SystemSound for the drop-down and converts
 * sounds to and from keys such as "SystemSounds.Beep". PreferencesSoundAlertSetup fills the
 * drop-down and preselects the control's current sound. Its Apply only plays the chosen sound as a
 * preview, and FinalApply stores the choice on the control.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Media;
using System.Reflection;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;

namespace GUI
{
    public class SoundComboBoxItem
    {
        public System.Media.SystemSound Sound;
        public string Caption;

        public SoundComboBoxItem(string caption, System.Media.SystemSound sound)
        {
            Caption = caption;
            Sound = sound;
        }

        /// <summary>
        /// Makes the combo box display the caption.
        /// </summary>
        public override string ToString()
        {
            return Caption;
        }

        /// <summary>
        /// Maps each of the five standard sounds to a "SystemSounds.Name" key by reference
        /// comparison; null or any other instance gives null.
        /// </summary>
        public static string SoundToString(System.Media.SystemSound sound)
        {
            if (sound == System.Media.SystemSounds.Asterisk) return "SystemSounds.Asterisk";
            if (sound == System.Media.SystemSounds.Beep) return "SystemSounds.Beep";
            if (sound == System.Media.SystemSounds.Exclamation) return "SystemSounds.Exclamation";
            if (sound == System.Media.SystemSounds.Hand) return "SystemSounds.Hand";
            if (sound == System.Media.SystemSounds.Question) return "SystemSounds.Question";
            return null;
        }

        /// <summary>
        /// Reverses SoundToString: the key is split on '.', must have exactly two parts, and the
        /// second must name a public static property of SystemSounds, matched case-sensitively; the
        /// first part is not checked. "SystemSounds.Beep" gives Beep and true, while "Beep" alone
        /// yields one part and false, as do null and empty keys.
        /// </summary>
        public static bool TrySound(string soundKey, out System.Media.SystemSound soundValue)
        {
            soundValue = null;
            if (string.IsNullOrEmpty(soundKey))
                return false;
            string[] fields = soundKey.Split(".".ToCharArray());
            if (fields.Length == 2)
            {
                var type = typeof(System.Media.SystemSounds);
                if (type != null)
                {
                    PropertyInfo pi = type.GetProperty(fields[1]);
                    if (pi != null)
                    {
                        soundValue = (System.Media.SystemSound)pi.GetValue(null, null);
                        return true;
                    }
                }
            }
            return false;

        }
    }

    public class PreferencesSoundAlertSetup : PreferencesBase
    {
        private ComboBoxEdit cbEdit;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label label1;

        public PreferencesSoundAlertSetup()
        {
            InitializeComponent();
        }

        protected override void FillParamsInternal()
        {
            // The drop-down goes 40 px down, under label1, and runs 5 px short of the right edge:
            // at the designer width 444 that is 444 − 24 − 5 = 415 px.
            int currentY = 40;
            int currentX = label1.Location.X;

            cbEdit = new ComboBoxEdit();
            cbEdit.Anchor = AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Top;
            cbEdit.Location = new Point(currentX, currentY);
            cbEdit.Width = Width - currentX - 5;
            cbEdit.Properties.TextEditStyle = TextEditStyles.DisableTextEditor;
            Controls.Add(cbEdit);

            cbEdit.Properties.Items.BeginUpdate();
            
            // Index 0 carries a null sound, so choosing it and committing clears the control's
            // alert.
            var item = new SoundComboBoxItem("Нет", null);
            cbEdit.Properties.Items.Add(item);

            item = new SoundComboBoxItem("Внимание", SystemSounds.Asterisk);
            cbEdit.Properties.Items.Add(item);

            item = new SoundComboBoxItem("Сирена", SystemSounds.Beep);
            cbEdit.Properties.Items.Add(item);

            item = new SoundComboBoxItem("Восклицание", SystemSounds.Exclamation);
            cbEdit.Properties.Items.Add(item);

            item = new SoundComboBoxItem("Стоп", SystemSounds.Hand);
            cbEdit.Properties.Items.Add(item);

            item = new SoundComboBoxItem("Вопрос", SystemSounds.Question);
            cbEdit.Properties.Items.Add(item);

			cbEdit.Properties.Items.EndUpdate();

            // Items are matched to the control's sound by reference. When the control has no
            // sound, nothing is selected, and FinalApply then leaves the sound unchanged unless
            // the user picks an item.
            if (((IQuoteControl)Control).Sound != null)
            {
                foreach (var foundItem in cbEdit.Properties.Items)
                {
                    if (((SoundComboBoxItem)foundItem).Sound == ((IQuoteControl)Control).Sound)
                    {
                        cbEdit.SelectedItem = foundItem;
                        break;
                    }
                }
            }

            SubscribeEvents();
        }

        protected override void Apply(bool preApply)
        {
            // Preview only: plays the chosen sound without changing the control.
            var currentSound = (SoundComboBoxItem)cbEdit.SelectedItem;
            if (currentSound != null && currentSound.Sound != null)
            {
                currentSound.Sound.Play();
            }
        }

        /// <summary>
        /// Commits the choice; with no item selected the control keeps its current sound.
        /// </summary>
        public override void FinalApply()
        {
            var item = (SoundComboBoxItem)cbEdit.SelectedItem;
            if (item != null)
            {
                ((IQuoteControl)Control).Sound = item.Sound;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Tahoma", 10F);
            this.label1.Location = new System.Drawing.Point(24, 14);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(116, 17);
            this.label1.TabIndex = 1;
            this.label1.Text = "Звуковой сигнал";
            // 
            // PreferencesSoundAlertSetup
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.label1);
            this.Name = "PreferencesSoundAlertSetup";
            this.Size = new System.Drawing.Size(444, 330);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}

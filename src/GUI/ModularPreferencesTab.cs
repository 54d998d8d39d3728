/*
 * Stacks several preference modules in one tab and passes filling and applying to each of them in
 * array order. The modules constructor docks each module's control to the top. FillParamsInternal
 * and Apply pass the parent form to every module's LoadSettings and StoreSettings.
 */
using System.Windows.Forms;
using System.ComponentModel;

namespace GUI
{
    public class ModularPreferencesTab : PreferencesBase
    {
        IPreferencesModule[] _modules;


        public ModularPreferencesTab()
        {
            this.InitializeComponent();
        }

        public ModularPreferencesTab(IPreferencesModule[] modules)
        {
            this.InitializeComponent();

            _modules = modules;
            // Each later module gets a lower TabIndex, for example 1000, 999 and 998 for three
            // modules. WinForms puts the last-added top-docked control uppermost, so tab order
            // then runs from top to bottom.
            int tabIndex = 1000;
            int height = 0;

            foreach (IPreferencesModule module in _modules)
            {                
                Control moduleControl = module.GetControl();
                height += moduleControl.Size.Height;

                moduleControl.Dock = DockStyle.Top;
                moduleControl.TabIndex = tabIndex--;

                Controls.Add(moduleControl);
            }

            // The tab's height is the sum of the module heights, for example 60 for a single
            // MainGridLinesModule.
            this.Height = height;
        }

        protected void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (_modules != null)
                {
                    foreach (IPreferencesModule module in _modules)
                        ((PreferencesBase)module).Dispose();
                }
                _modules = null;

                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        protected override void FillParamsInternal()
        {
            foreach (IPreferencesModule module in _modules)
            {
                module.LoadSettings(parentForm);
            }
        }

        protected override void Apply(bool preApply)
        {
            foreach (IPreferencesModule module in _modules)
            {
                module.StoreSettings(parentForm);
            }
        }

        private System.ComponentModel.IContainer components;
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // ModularPreferencesTab
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "ModularPreferencesTab";
            this.Size = new System.Drawing.Size(393, 477);
            this.ResumeLayout(false);

        }
    }
}

/*
 * Hosts the controls for the strata special effect: four option lists are loaded once from the
 * engine controller, and two sliders and two toggle buttons pick entries from them. Any control
 * change calls ApplySpecialEffect, which looks up the picked entries by index, passes them to the
 * preview view's controller and raises SpecialEffectChanged. SetSpecialEffect works the other way,
 * decoding a stored effect into the controls with the handlers detached so that loading does not
 * apply the effect again. In design mode nothing is loaded and no handlers are attached.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using MonetEngine.Controller;
using MonetData;
using MonetData.Struct;

namespace PAShell.Feature.SpecialEffect
{
    /// <summary>
    /// Strata Special Effect
    /// </summary>
    public partial class SPEffectStrata : UserControl
    {
        #region Internal Members
        /// <summary>
        /// Filled by the controller in the constructor; slider values index straight into these
        /// lists, so each slider's maximum must stay below its list's count.
        /// </summary>
        private List<CustomSpecialEffectVarDesc> _strataTypes = new List<CustomSpecialEffectVarDesc>();
        private List<CustomSpecialEffectVarDesc> _stratas = new List<CustomSpecialEffectVarDesc>();
        /// <summary>
        /// Indexed 0 when the matching toggle is checked and 1 otherwise, so each of these two
        /// lists needs at least two entries.
        /// </summary>
        private List<CustomSpecialEffectVarDesc> _letterStyles = new List<CustomSpecialEffectVarDesc>();
        private List<CustomSpecialEffectVarDesc> _directionStyles = new List<CustomSpecialEffectVarDesc>();     
        #endregion

        /// <summary>
        /// Must be set by the host before any control changes, because ApplySpecialEffect calls
        /// through it.
        /// </summary>
        public MonetEngine.MonetPreviewView PreviewView { get; set; }

        #region Construction Functions
        public SPEffectStrata()
        {
            InitializeComponent();

            // In the designer the engine is not called, so the lists stay empty and the control
            // shows only its XAML defaults.
            if (!DesignerProperties.GetIsInDesignMode(this))
            {
                MonetEngine.Controller.CustomizeSpecialEffectController.GetCustomSpecialEffectStrataTypes(ref _strataTypes);
                MonetEngine.Controller.CustomizeSpecialEffectController.GetCustomSpecialEffectStratas(ref _stratas);
                MonetEngine.Controller.CustomizeSpecialEffectController.GetCustomSpecialEffectStrataLetterStyles(ref _letterStyles);
                MonetEngine.Controller.CustomizeSpecialEffectController.GetCustomSpecialEffectStrataDirectionStyles(ref _directionStyles);

                // These defaults are set before RegisterEventHandlers, so they do not trigger
                // ApplySpecialEffect while PreviewView and SpecialEffectChanged may still be
                // unset.
                Slider_Type.Value = 0;
                Slider_Strata.Value = 2;
                Button_Letter.IsChecked = false;
                Button_Direction.IsChecked = true;

                RegisterEventHandlers();
            }
        }

        private void RegisterEventHandlers()
        {
            Slider_Strata.ValueChanged += Slider_Strata_ValueChanged;
            Slider_Type.ValueChanged += Slider_Type_ValueChanged;
            Button_Direction.Click += Button_Direction_Click;
            Button_Letter.Click += Button_Letter_Click;
        }

        private void UnregisterEventHandlers()
        {
            Slider_Strata.ValueChanged -= Slider_Strata_ValueChanged;
            Slider_Type.ValueChanged -= Slider_Type_ValueChanged;
            Button_Direction.Click -= Button_Direction_Click;
            Button_Letter.Click -= Button_Letter_Click;
        }
        #endregion

        #region Events
        public delegate void OnSpecialEffectChanged();

        /// <summary>
        /// ApplySpecialEffect invokes this directly, so a subscriber must be attached before any
        /// control changes.
        /// </summary>
        public event OnSpecialEffectChanged SpecialEffectChanged;

        private void Button_Letter_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            ApplySpecialEffect();
        }

        private void Button_Direction_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            ApplySpecialEffect();
        }

        private void Slider_Type_ValueChanged(object sender, System.Windows.RoutedPropertyChangedEventArgs<double> e)
        {
            ApplySpecialEffect();
        }

        private void Slider_Strata_ValueChanged(object sender, System.Windows.RoutedPropertyChangedEventArgs<double> e)
        {
            ApplySpecialEffect();
        }
        #endregion

        #region Strata Special Effect Interface

        /// <summary>
        /// Set Strata Special Effect
        /// </summary>
        public void ApplySpecialEffect()
        {
            // Slider values are truncated to int: a value of 2.7 selects index 2.
            CustomSpecialEffectVarDesc type = _strataTypes[(int)Slider_Type.Value];
            CustomSpecialEffectVarDesc strata = _stratas[(int)Slider_Strata.Value];
            // A checked toggle picks entry 0 and an unchecked one picks entry 1; IsChecked.Value
            // throws if a toggle is indeterminate.
            CustomSpecialEffectVarDesc letterStyle = _letterStyles[Button_Letter.IsChecked.Value ? 0 : 1];
            CustomSpecialEffectVarDesc directionStyle = _directionStyles[Button_Direction.IsChecked.Value ? 0 : 1];
            PreviewView.CustomizeSpecialEffectController.ApplyCustomSpecialEffectStrata(type, strata, letterStyle, directionStyle);

            SpecialEffectChanged.Invoke();
        }

        /// <summary>
        /// Set Strata Special Effect UI
        /// </summary>        
        public void SetSpecialEffect(MonetData.ObjectProperty.PropertyStruct.CustomSpecialEffect sepcialEffect)
        {
            CustomSpecialEffectVarDesc type = new CustomSpecialEffectVarDesc();
            CustomSpecialEffectVarDesc strata = new CustomSpecialEffectVarDesc();
            CustomSpecialEffectVarDesc letterStyle = new CustomSpecialEffectVarDesc();
            CustomSpecialEffectVarDesc directionStyle = new CustomSpecialEffectVarDesc();
            // The controller fills the four descriptors; their IdentifyID values are then used
            // directly as slider values and toggle states, so they must match the list indexes
            // that ApplySpecialEffect uses.
            MonetEngine.Controller.CustomizeSpecialEffectController.TransferToStrataDesc(sepcialEffect, ref type, ref strata, ref letterStyle, ref directionStyle);

            // With the handlers detached, these four assignments only sync the UI; otherwise each
            // one would re-apply the effect and raise SpecialEffectChanged.
            UnregisterEventHandlers();
            Slider_Type.Value = type.IdentifyID;
            Slider_Strata.Value = strata.IdentifyID;
            // Mirrors the apply mapping: ID 0 checks the toggle and any other ID unchecks it.
            Button_Letter.IsChecked = letterStyle.IdentifyID == 0 ? true : false;
            Button_Direction.IsChecked = directionStyle.IdentifyID == 0 ? true : false;
            RegisterEventHandlers();
        }
        #endregion
    }
}

/*
 * Lets a slider choose one of a list of multi-color special effect descriptions, applies the
 * chosen one to the preview view and then raises SpecialEffectChanged. The list is fetched once at
 * construction and the slider value serves as an index into it. SetSpecialEffect moves the slider
 * to match an existing effect without applying it again.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using PAShell.PASystem;
using MonetData.ObjectProperty.PropertyStruct;
using MonetEngine;
using MonetData.Struct;
using MonetEngine.Controller;

namespace PAShell.Feature.SpecialEffect
{
	/// <summary>
	/// SPEffectMultiColor.xaml 的交互逻辑
	/// </summary>
	public partial class SPEffectMultiColor : UserControl
    {
        public delegate void OnSpecialEffectChanged();
        public event OnSpecialEffectChanged SpecialEffectChanged;

        public MonetPreviewView PreviewView 
        { get; set; }
        /// <summary>
        /// Filled by the controller in the constructor; slider values index into it, so they must
        /// stay within its count.
        /// </summary>
        List<CustomSpecialEffectVarDesc> _multiColorDescs = new List<CustomSpecialEffectVarDesc>();
        public SPEffectMultiColor()
        {
            InitializeComponent();
            if (System.ComponentModel.DesignerProperties.GetIsInDesignMode(this))
                return;
            CustomizeSpecialEffectController.GetCustomSpecialEffectMultiColors(ref _multiColorDescs);
            // The value is set before the handler is attached, so this initial value applies no
            // effect.
            Slider_Colors.Value = 1;
            Slider_Colors.ValueChanged += OnColorsSelectionChanged;
        }

        public void SetSpecialEffect(CustomSpecialEffect sepcialEffect)
        {
            CustomSpecialEffectVarDesc desc = new CustomSpecialEffectVarDesc();
            CustomizeSpecialEffectController.TransferToMultiColorDesc(sepcialEffect, ref desc);

            // Detaching the handler keeps this sync from re-applying the effect and raising
            // SpecialEffectChanged.
            Slider_Colors.ValueChanged -= OnColorsSelectionChanged;
            Slider_Colors.Value = desc.IdentifyID;
            Slider_Colors.ValueChanged += OnColorsSelectionChanged;
        }

        public void ApplySpecialEffect()
        {
            // The double slider value is truncated, so 2.7 selects entry 2.
            MonetData.Struct.CustomSpecialEffectVarDesc desc = _multiColorDescs[(int)Slider_Colors.Value];
            PreviewView.CustomizeSpecialEffectController.ApplyCustomSpecialEffectMultiColor(desc);
            SpecialEffectChanged();
        }

        private void OnColorsSelectionChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            ApplySpecialEffect();
        }
    }
}

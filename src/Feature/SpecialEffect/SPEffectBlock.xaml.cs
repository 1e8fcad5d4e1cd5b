/*
 * Turns four control positions into a 3D block text effect: the Type slider, the Shades slider,
 * the direction knob and the depth slider each pick an entry from a descriptor list loaded from
 * CustomizeSpecialEffectController. ApplySpecialEffect sends the four chosen descriptors to the
 * preview's controller, then raises SpecialEffectChanged for the host. SetSpecialEffect goes the
 * other way: it turns an existing effect back into control positions, with the slider handlers
 * detached so nothing is reapplied. The host must set PreviewView before any user change reaches
 * ApplySpecialEffect.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using MonetData;
using MonetEngine;
using MonetEngine.Controller;
using MonetData.Struct;
using MonetData.ObjectProperty.PropertyStruct;
using System.ComponentModel;

namespace PAShell.Feature.SpecialEffect
{
    /// <summary>
    /// SPEffectBlock.xaml 的交互逻辑
    /// </summary>
    public partial class SPEffectBlock : UserControl
    {
        public delegate void OnSpecialEffectChanged();
        public event OnSpecialEffectChanged SpecialEffectChanged;

        public MonetPreviewView PreviewView { get; set; }

        /// <summary>
        /// Filled once in the constructor. Slider values are used directly as indexes, so with the
        /// XAML ranges the type list needs at least 5 entries and the shade and depth lists at
        /// least 4.
        /// </summary>
        private List<CustomSpecialEffectVarDesc> _blockTypes = new List<CustomSpecialEffectVarDesc>();
        private List<CustomSpecialEffectVarDesc> _blockShades = new List<CustomSpecialEffectVarDesc>();
        private List<CustomSpecialEffectVarDesc> _blockDirections = new List<CustomSpecialEffectVarDesc>();
        private List<CustomSpecialEffectVarDesc> _blockDepths = new List<CustomSpecialEffectVarDesc>();

        public SPEffectBlock()
        {
            InitializeComponent();

            if (!DesignerProperties.GetIsInDesignMode(this))
            {
                CustomizeSpecialEffectController.GetCustomSpecialEffectBlockTypes(ref _blockTypes);
                CustomizeSpecialEffectController.GetCustomSpecialEffectBlockShades(ref _blockShades);
                CustomizeSpecialEffectController.GetCustomSpecialEffectBlockDirections(ref _blockDirections);
                CustomizeSpecialEffectController.GetCustomSpecialEffectBlockDepths(ref _blockDepths);

                // These defaults are set before RegisterEventHandlers, so they do not call
                // ApplySpecialEffect while PreviewView is still unset.
                Slider_Type.Value = 0;
                Slider_Strata.Value = 2;
                Slider_BlockTools.Value = 0;

				RegisterEventHandlers();
            }
        }

		private void RegisterEventHandlers()
		{
			Slider_Type.ValueChanged += new RoutedPropertyChangedEventHandler<double>(Slider_Type_ValueChanged);
			Slider_Strata.ValueChanged += new RoutedPropertyChangedEventHandler<double>(Slider_Strata_ValueChanged);
			Slider_BlockTools.ValueChanged += new RoutedPropertyChangedEventHandler<double>(Slider_BlockTools_ValueChanged);
		}

		private void UnregisterEventHandlers()
		{
			Slider_Type.ValueChanged -= new RoutedPropertyChangedEventHandler<double>(Slider_Type_ValueChanged);
			Slider_Strata.ValueChanged -= new RoutedPropertyChangedEventHandler<double>(Slider_Strata_ValueChanged);
			Slider_BlockTools.ValueChanged -= new RoutedPropertyChangedEventHandler<double>(Slider_BlockTools_ValueChanged);
		}

        private void Slider_Type_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            ApplySpecialEffect();
        }

        private void Slider_Strata_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            ApplySpecialEffect();
        }

        private void Slider_BlockTools_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            ApplySpecialEffect();
        }

        public void ApplySpecialEffect()
        {
            CustomSpecialEffectVarDesc selectType = _blockTypes[(int)Slider_Type.Value];
            CustomSpecialEffectVarDesc selectShade = _blockShades[(int)Slider_Strata.Value];
            // The knob angle is scaled to a direction index and truncated. With 8 directions, 100
            // degrees gives 100*8/360 = 2.22, which is index 2.
            CustomSpecialEffectVarDesc selectDirection = _blockDirections[(int)(Knob.Angle * _blockDirections.Count / 360)];
            CustomSpecialEffectVarDesc selectDepth = _blockDepths[(int)Slider_BlockTools.Value];

            PreviewView.CustomizeSpecialEffectController.ApplyCustomSpecialEffectBlock(selectType, selectShade, selectDirection, selectDepth);
            this.SpecialEffectChanged();
        }

        public void SetSpecialEffect(CustomSpecialEffect sepcialEffect)
        {
            CustomSpecialEffectVarDesc selectType = new CustomSpecialEffectVarDesc(); 
            CustomSpecialEffectVarDesc selectShade = new CustomSpecialEffectVarDesc(); 
            CustomSpecialEffectVarDesc selectDirection = new CustomSpecialEffectVarDesc(); 
            CustomSpecialEffectVarDesc selectDepth = new CustomSpecialEffectVarDesc();

            // Fills the four descriptors from the effect; their IdentifyID values are used as
            // positions in the lists above.
            CustomizeSpecialEffectController.TransferToBlockDesc(sepcialEffect, ref selectType, ref selectShade, ref selectDirection, ref selectDepth);

			// Slider handlers are detached so the four assignments below do not each apply a
			// partial combination and raise SpecialEffectChanged.
			UnregisterEventHandlers();
            Slider_Type.Value = selectType.IdentifyID;
            Slider_Strata.Value = selectShade.IdentifyID;
            // Inverse of the mapping in ApplySpecialEffect. With 8 directions, ID 3 gives 3*360/8
            // = 135 degrees, which maps back to index 3.
            Knob.Angle = selectDirection.IdentifyID * 360 / _blockDirections.Count;
            Slider_BlockTools.Value = selectDepth.IdentifyID;
			RegisterEventHandlers();
        }
        
        /// <summary>
        /// Wired to the knob's DialFinished in the XAML rather than in RegisterEventHandlers, so
        /// the detach in SetSpecialEffect does not cover it.
        /// </summary>
        private void Knob_DialFinished(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            ApplySpecialEffect();
        }
    }
}

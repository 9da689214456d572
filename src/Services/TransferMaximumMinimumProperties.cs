/*
 * Copies the maximum and minimum settings from a replaced control to its replacement. This happens
 * when both controls are time stamp text boxes, or when neither is a time stamp text box and each
 * is a numeric control or progress bar. Any other pair, such as a time stamp text box with a
 * numeric control, transfers nothing. The actual copying is done by the shared TransferProperties
 * extension, called with the two property symbol names.
 */
using System.ComponentModel.Composition;
using System.Collections.Generic;
using NationalInstruments.Controls.SourceModel;
using NationalInstruments.Core;
using NationalInstruments.Hmi.Core.Screen;
using NationalInstruments.Hmi.Core.SystemReflection;
using NationalInstruments.SourceModel;

namespace NationalInstruments.Hmi.Core.Services
{
    /// <summary>
    /// Service to transfer minimum/maximum values when a control is replaced
    /// </summary>
    [Export(typeof(ITransferPropertyService))]
    public class TransferMaximumMinimumProperties : ITransferPropertyService
    {
        /// <summary>
        /// Copies the maximum and minimum properties from the control being replaced to the replacement control
        /// </summary>
        public void TransferProperties(UIModel toReplace, UIModel replacement)
        {
            // A time stamp text box paired with any other control fails both branches, because the
            // second branch needs neither control to be one.
            if (BothAreTimeStampTextBoxModel(toReplace, replacement) || 
                (      NeitherAreTimeStampTextBoxModel(toReplace, replacement)
                    && IsNumericControlOrProgressBarModel(toReplace)
                    && IsNumericControlOrProgressBarModel(replacement) ))
            {
                // Only the numeric control symbols are passed below, even for progress bars, so
                // these assertions check that both model kinds use the same names.
                Log.Assert(3128668779, string.Equals(NumericControlPropertyDescriptor.MaximumPropertySymbol,
                    LVProgressBarPropertyDescriptor.MaximumPropertySymbol), "Expected maximum property symbol names to be the same for progress bars and numeric controls.");
                Log.Assert(1071928755, string.Equals(NumericControlPropertyDescriptor.MinimumPropertySymbol,
                    LVProgressBarPropertyDescriptor.MinimumPropertySymbol), "Expected minimum property symbol names to be the same for progress bars and numeric controls.");
            
                var propertiesToTransfer = new List<string>()
                    {
                        NumericControlPropertyDescriptor.MaximumPropertySymbol,
                        NumericControlPropertyDescriptor.MinimumPropertySymbol
                    };

                this.TransferProperties(toReplace, replacement, propertiesToTransfer);
            }
        }

        private static bool IsNumericControlOrProgressBarModel(UIModel modelToCheck)
        {
            return modelToCheck is NumericControlModel || modelToCheck is LVProgressBarModel;
        }

        private static bool NeitherAreTimeStampTextBoxModel(UIModel toReplace, UIModel replacement)
        {
            return !(toReplace is TimeStampTextBoxModel) && !(replacement is TimeStampTextBoxModel);
        }

        private static bool BothAreTimeStampTextBoxModel(UIModel toReplace, UIModel replacement)
        {
            return toReplace is TimeStampTextBoxModel && replacement is TimeStampTextBoxModel;
        }
    }
}

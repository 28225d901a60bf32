using System.Reflection;
using System.Xml.Serialization;
using Keysight.M9420.Util;

namespace Keysight.M9420
{
    /// <summary>
    /// Specifies the types of markers that can be applied to a defined point(s) of an arbitrary waveform.
    /// Use 1 (M1) for burst blanking.
    /// </summary>
    //--------------------------------------------------------------------------
    [Obfuscation(Exclude = true)]                 //!< Obfusication exclusion
    [global::System.Runtime.InteropServices.ComVisibleAttribute(true)]          //!< COM visibility
    public enum MarkerType
    {
        #region Members
        /// <summary>
        ///<c> If the waveform format is composite and if there are one or more arb segments inside the composite,
        /// then the marker is applied to the beginning of each arb segment in that composite</c>
        ///</summary>
        [Description("Period Mark")]
        PeriodMark = 0,

        /// <summary>
        /// If the waveform format is composite, then the marker is applied to the beginning of each sequence in the composite.
        /// <c>not yet supported in Extension-X</c>
        /// </summary>
        [Description("Sequence Mark")]
        SequenceMark = 1,

        /// <summary>
        ///<c>not yet supported in Extension-X</c>
        ///</summary>
        [Description("Data Mark")]
        DataMark = 2,

        /// <summary>
        ///<c>not yet supported in Extension-X</c>
        ///</summary>
        [Description("Field Mark")]
        FieldMark = 3
        #endregion
    }
}

using System.Reflection;
using System.Runtime.InteropServices;
using System.Xml.Serialization;
using Keysight.M9420.Util;

namespace Keysight.M9420
{
    #region SynchronizationTriggerType
    /// <summary>
    /// Comments preserved from original description: Synchronization trigger frequency.
    /// </summary>
    //--------------------------------------------------------------------------
    [Obfuscation(Exclude = true)]                 //!< Obfusication exclusion
    [ComVisible(true)]                            //!< COM visibility
    public enum SynchronizationTriggerType
    {
        #region Members
        /// <summary>
        /// The synchronization trigger occurs once per arb.
        /// </summary>
        [Description("Per Arb")]
        PerArb = 0,

        /// <summary>
        /// The synchronization trigger occurs once per sequence step.
        /// </summary>
        [Description("Per Sequence Step")]
        PerSequenceStep = 1,

        /// <summary>
        /// The synchronization trigger occurs once per sequence.
        /// </summary>
        [Description("Per Sequence")]
        PerSequence = 2,

        /// <summary>
        ///<c>not yet supported in Extension-X</c>
        ///</summary>
        [Description("Data Marker")]
        DataMarker = 3
        #endregion
    }
    #endregion
}

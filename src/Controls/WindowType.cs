namespace NationalInstruments.Hmi.Core.Controls
{
    /// <summary>
    /// Choices for the windowing functions in calculating FFTs.
    /// </summary>
    /// <retentionpolicy target="public" overwrite="false" />
    public enum WindowType
    {
        /// <summary>
        /// Rectangle windowing function.
        /// </summary>
        Rectangle,

        /// <summary>
        /// Hanning windowing function.
        /// </summary>
        Hanning,

        /// <summary>
        /// Hamming windowing function.
        /// </summary>        
        Hamming,

        /// <summary>
        /// Blackman Harris windowing function.
        /// </summary>
        BlackmanHarris,

        /// <summary>
        /// Exact Blackman windowing function.
        /// </summary>
        ExactBlackman,

        /// <summary>
        /// Blackman windowing function.
        /// </summary>
        Blackman,

        /// <summary>
        /// Flat top windowing function.
        /// </summary>
        FlatTop,

        /// <summary>
        /// FourTermBHarris windowing function.
        /// </summary>
        FourTermBHarris,

        /// <summary>
        /// SevenTermBHarris windowing function.
        /// </summary>
        SevenTermBHarris,

        /// <summary>
        /// Low Side Lobe windowing function.
        /// </summary>
        LowSidelobe,

        /// <summary>
        /// BlackmanNutall windowing function.
        /// </summary>
        BlackmanNutall,

        /// <summary>
        /// Triangle windowing function.
        /// </summary>
        Triangle,

        /// <summary>
        /// BartlettHanning windowing function.
        /// </summary>
        BartlettHanning,

        /// <summary>
        /// Bohman windowing function.
        /// </summary>
        Bohman,

        /// <summary>
        /// Parzen windowing function.
        /// </summary>
        Parzen,

        /// <summary>
        /// Welch windowing function.
        /// </summary>
        Welch,

        /// <summary>
        /// Kaiser windowing function.
        /// </summary>
        Kaiser,

        /// <summary>
        /// DolphChebyshev windowing function.
        /// </summary>
        DolphChebyshev,

        /// <summary>
        /// Gaussian windowing function.
        /// </summary>
        Gaussian
    }
}

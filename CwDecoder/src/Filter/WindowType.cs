namespace Filter
{
    /// <summary>
    /// Window shapes that can be applied when filtering a signal.
    /// </summary>
    public enum WindowType
    {
        None,
        Hamming,
        Blackman,
        BlackmanHarris4,
        BlackmanHarris7,
        HannPoisson,
        Youssef
    }  // end of enum WindowType
 
    
}  // end of namespace Filter

namespace Utils
{
    /// <summary>
    /// A complex sample, laid out as two floats so that a frame can be transformed in place
    /// through a pointer.
    /// </summary>
    public struct Complex
    {
        public float Real;
        public float Imaginary;

        public float ModulusSquared()
        {
            return Real * Real + Imaginary * Imaginary;
        }
    }
}

namespace CRUISE.Math3D.Noise
{
    /// <summary>
    /// How smoothly gradient noise is interpolated between lattice points. Saved as an Int32, so
    /// the order of the members is part of the saved data.
    /// </summary>
    public enum NoiseQuality
    {
        /// <summary>Linear interpolation.</summary>
        Fast,
        /// <summary>Cubic S-curve interpolation.</summary>
        Standard,
        /// <summary>Quintic S-curve interpolation.</summary>
        Best
    }
}

namespace SmartHeater.Controls.SpecificControls
{
    /// <summary>
    /// State of a week-program switch (ProgramControl): off (gray), partly applied (yellow) or on
    /// (green).
    /// </summary>
    public enum ButtonState
    {
        OFF_GRAY,
        OFF_YELLOW,
        ON_GREEN
    }
}

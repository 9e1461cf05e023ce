namespace LGSE
{
    /// <summary>
    /// How an Entity's model is shaded.
    /// </summary>
    public enum RenderTechnique
    {
        Default,
        BasicEffect,
        Vanilla,
        Chrome,
        EnvironmentMapping,
    }
}

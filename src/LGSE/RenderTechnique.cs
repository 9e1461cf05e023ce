// LGSE engine: how an Entity's model is shaded.
namespace LGSE
{
    public enum RenderTechnique
    {
        Default,
        BasicEffect,
        Vanilla,
        Chrome,
        EnvironmentMapping,
    }
}

// LGSE engine: how an Entity's model is shaded.
namespace LGSE
{
    public enum RenderTechnique
    {
        /// <summary>BasicEffect with its lighting on.</summary>
        Default,
        /// <summary>BasicEffect as the model sets it.</summary>
        BasicEffect,
        /// <summary>BasicEffect with lighting off.</summary>
        Vanilla,
        /// <summary>The model's own effect, given World, View and Projection.</summary>
        Chrome,
        /// <summary>The model's own effect, given World, View and Projection.</summary>
        EnvironmentMapping,
    }
}

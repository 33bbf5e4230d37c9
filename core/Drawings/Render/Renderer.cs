/*
 * Drives rendering of core drawing elements into any target type. A Renderer is built from a style
 * resolver, a factory that makes the style adapter from the render context, and that context.
 * Writers are then registered, one per geometry type. Render walks the elements in order and looks
 * up each writer by the geometry's exact runtime type. It then resolves the style against the
 * context's capabilities, maps it to the native style and calls the writer. RenderContext bundles
 * the view settings, capabilities, units converter and optional state that the adapter and writers
 * share.
 */
using STUDIO.Core.DataStructures.Attributes;
using STUDIO.Core.Display;
using STUDIO.Core.Drawings.Style;

namespace STUDIO.Core.Drawings.Render;

/// <summary>Writes one geometry type into a target.</summary>
public interface IElementWriter<TGeo, TTarget, TNative>
{
    void Write(TGeo geometry, TNative native, AttributeCollection attributes, TTarget target);
}

public interface IUnitsConverter
{
    double ModelToScreenLength(double modelLength);
    double ScreenToModelLength(double screenLength);
}

public class RenderContext<TTarget>
{
    public ViewSettings ViewSettings { get; }

    /// <summary>Optional extra state for adapters and writers.</summary>
    public object? State { get; }

    public ITargetCapabilities Capabilities { get; }
    public IUnitsConverter Units { get; }

    public RenderContext(ViewSettings viewSettings, object? state, ITargetCapabilities capabilities, IUnitsConverter units)
    {
        ViewSettings = viewSettings;
        State = state;
        Capabilities = capabilities;
        Units = units;
    }
}

/// <summary>
/// Renders drawing elements in order: resolves each style, maps it to the native style and hands
/// the geometry to the writer registered for its runtime type. Elements with no writer are skipped.
/// </summary>
public class Renderer<TTarget, TNative>
{
    #region Fields

    private readonly DefaultStyleResolver _resolver;
    private readonly IStyleAdapter<TTarget, TNative> _adapter;
    private readonly RenderContext<TTarget> _context;
    /// <summary>
    /// Keyed by exact type: the lookup uses GetType(), so a writer registered for a base class or
    /// interface is never found for a subclass.
    /// </summary>
    private readonly Dictionary<Type, Action<object, TNative, AttributeCollection, TTarget>> _writers = [];

    #endregion

    #region Constructors

    public Renderer(DefaultStyleResolver resolver,
        Func<RenderContext<TTarget>, IStyleAdapter<TTarget, TNative>> adapterFactory,
        RenderContext<TTarget> context)
    {
        _resolver = resolver;
        _context = context;
        // The adapter is built once, here, from the same context that every later Map call
        // receives.
        _adapter = adapterFactory(context);
    }

    #endregion

    #region Methods

    /// <summary>
    /// Registering a second writer for the same T replaces the first. The stored delegate casts
    /// back to T, and that cast holds because it is only looked up under typeof(T) for a geometry
    /// of exactly that type.
    /// </summary>
    public void Register<T>(IElementWriter<T, TTarget, TNative> writer) =>
        _writers[typeof(T)] = (geometry, native, attributes, target) =>
            writer.Write((T)geometry, native, attributes, target);

    public void Render(IEnumerable<DrawingElement> elements, TTarget target)
    {
        foreach (DrawingElement element in elements)
        {
            // Unregistered types are skipped before any style work, so the resolver and adapter
            // run only for elements that are written.
            if (!_writers.TryGetValue(element.Geometry.GetType(), out var write))
            {
                continue;
            }
            ResolvedStyle style = _resolver.Resolve(element, _context.Capabilities);
            // Map runs once per written element. It gets the resolver's copy of the style, so
            // clearing unsupported fields never changes element.Style.
            write(element.Geometry, _adapter.Map(style, target, _context), element.Attributes, target);
        }
    }

    #endregion
}

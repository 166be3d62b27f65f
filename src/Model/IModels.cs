namespace SylaNex.Import.Common.Model;

/// <summary>
/// Represents a source material. Lightweight replacement for SylaNex.Base.WorkParameters.Model.Materials.Material, which is sealed.
/// </summary>
public interface IMaterial
{
    /// <summary>
    /// Gets the internal / generic ID of the material, such as "R3" (Passdornguss) or "CR" (Crossfire Anlaufnguss).
    /// </summary>
    string Name { get; }

    /// <summary>
    /// Gets the (localised) representation of the material, if any; otherwise, returns the same as <see cref="Name"/>.
    /// </summary>
    string DisplayName { get; }
}

/// <summary>
/// Represents a source tooth. Lightweight replacement for SylaNex.Base.WorkParameters.Model.Teeth.Tooth (sealed), with
/// the bridge ID added
/// </summary>
public interface ITooth
{
    /// <summary>
    /// The tooth number in ADA notation. ToothConstruction derives FdiId from it.
    /// </summary>
    int AdaId { get; }
    /// <summary>
    /// A value above 0 places the tooth in that bridge; ConstructionContainer treats 0 or less as a
    /// single tooth.
    /// </summary>
    int BridgeId { get; }
}

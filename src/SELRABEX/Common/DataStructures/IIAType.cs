namespace SELRABEX.Common.DataStructures
{
    /// <summary>
    /// Тип ИИС. The class names and the type names are two namings of the same three kinds.
    /// </summary>
    public enum IIAType
    {
        None = 0,
        Default = None,
        IndependentIIA = 1,
        ClassA = IndependentIIA,
        TypeB = 2,
        ClassB = TypeB,
        TypeD = 3,
        ClassC = TypeD
    }
}

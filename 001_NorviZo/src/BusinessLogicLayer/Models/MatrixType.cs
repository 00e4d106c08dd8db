/*
 * Sample matrix kinds; Unsupported is member zero, so it is the default.
 */
namespace NorviZo.BusinessLogicLayer.Models
{
    public enum MatrixType
    {
        Unsupported, Water, Soil, Air, Solid, Biota, Other
    }
}

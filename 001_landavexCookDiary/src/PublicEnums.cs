/*
 * Declares app-wide enums for stepping to the next or previous item and for the supported
 * measurement units.
 */
namespace landavex.CookDiary
{
    public enum ItemSelection { Next, Previous }

    public enum UnitType { kg, g, mg, l, ml, tbs, ts, Pinch, Slice, Package, cm, Bunch, Piece, Cup, Can, Leave, Ounce, Pound, Inches, Gallon, Quart, Pint, FluidOunce }
}

/*
 * Shared row height and category width, both public mutable statics set to 18.
 */
namespace Valsano.Controls.PropertyGrid
{
    public static class PropertyGridConsts
    {
        public static int ItemHeight = 18;
        public static int CategoryWidth = 18;
    }

}

/*
 * Pairs a color value with a default value, both held as strings.
 */
namespace Branevel.Mobile.Models
{
    public class ColorDefault
    {
        public string Color { get; set; }
        public string Default { get; set; }
    }
}

/*
 * Holds one pick-list entry: key, category, two descriptions, action and an integer id; Set is the
 * only action value.
 */
namespace Talrotro.FunctionBuilder.Common.Tuples
{
    public enum KeyDescriptionActionEnum
    {
        Set
    }

    public class KeyDescriptionTuple
    {
        public string Key { get; set; }
        public string Category { get; set; }
        public string Description { get; set; }
        public string ExtendedDescription { get; set; }
        public KeyDescriptionActionEnum Action { get; set; }
        public int Id { get; set; }
    }
}

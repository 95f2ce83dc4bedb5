/*
 * Text filters for input fields.
 */
namespace SellaZo.Models.DB
{
    public static class FilterService
    {
        /// <summary>
        /// UIInput.onValidate filter: drops emoji (surrogate pairs and the symbol block around
        /// U+2600-U+27BF), keeping every other character.
        /// </summary>
        public static char RemoveEmoji(string text, int charIndex, char addedChar)
        {
            if (char.IsSurrogate(addedChar) || (addedChar >= '\u2600' && addedChar <= '\u27BF'))
            {
                return (char)0;
            }
            return addedChar;
        }
    }
}

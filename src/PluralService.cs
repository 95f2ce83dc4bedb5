/*
 * English plural of a display word for a count: the word itself for one, otherwise its plural
 * ("box" -> "boxes", "candy" -> "candies", "coin" -> "coins").
 */
public static class PluralService
{
    public static string Plural(string word, int count)
    {
        if (string.IsNullOrEmpty(word) || count == 1)
            return word;

        string lower = word.ToLowerInvariant();
        if (lower.EndsWith("s") || lower.EndsWith("x") || lower.EndsWith("z") || lower.EndsWith("ch") || lower.EndsWith("sh"))
            return word + "es";
        if (lower.Length > 1 && lower.EndsWith("y") && "aeiou".IndexOf(lower[lower.Length - 2]) < 0)
            return word.Substring(0, word.Length - 1) + "ies";
        return word + "s";
    }
}

using System.Linq;

namespace QuadaVan.Utilities
{
    // Members of StringUtils that give the next symbol of a running naming.
    public static partial class StringUtils
    {
        /// <summary>
        /// The symbol that follows in a running naming: a number counts up ("9" -> "10", "A9" -> "A10"),
        /// letters count like the columns of a sheet ("A" -> "B", "Z" -> "AA"); an empty symbol starts at "A".
        /// </summary>
        public static string getNextSymbolFromSymbol(string symbol)
        {
            if (string.IsNullOrEmpty(symbol))
            {
                return "A";
            }
            // Counts only the trailing digits: "A9" has 1.
            int digits = symbol.Reverse().TakeWhile(char.IsDigit).Count();
            if (digits > 0)
            {
                string number = symbol.Substring(symbol.Length - digits);
                // Padded to the old width: "009" gives "010", while "99" gives "100" and grows.
                return symbol.Substring(0, symbol.Length - digits) + (ulong.Parse(number) + 1).ToString().PadLeft(number.Length, '0');
            }
            char[] chars = symbol.ToCharArray();
            for (int i = chars.Length - 1; i >= 0; i--)
            {
                // Z wraps to A, keeping its case, and carries to the next character on the left.
                if (chars[i] == 'Z' || chars[i] == 'z')
                {
                    chars[i] = chars[i] == 'Z' ? 'A' : 'a';
                    continue;
                }
                if (char.IsLetter(chars[i]))
                {
                    // Steps to the next character code, which for a letter other than Z or z is
                    // the next letter.
                    chars[i]++;
                    return new string(chars);
                }
                // A character that is neither a letter nor a digit stops the carry, and "A" goes
                // in after it: "B-Z" gives "B-AA".
                return new string(chars, 0, i + 1) + "A" + new string(chars, i + 1, chars.Length - i - 1);
            }
            // All letters wrapped, as with "ZZ" becoming "AA", so a letter is put in front to give
            // "AAA". Its case follows the first character.
            return (char.IsLower(chars[0]) ? "a" : "A") + new string(chars);
        }
    }
}

using System.Text;

namespace Pribedex.PrintableCal.UI
{
    public static class StringUtils
    {
        /// <summary>
        /// Breaks text into lines of at most width characters at spaces (a longer word gets a line
        /// of its own); line breaks already in the text are kept.
        /// </summary>
        public static string WordWrap(string text, int width)
        {
            if (string.IsNullOrEmpty(text))
            {
                return "";
            }

            StringBuilder result = new StringBuilder();
            string[] paragraphs = text.Replace("\r\n", "\n").Split('\n');
            for (int p = 0; p < paragraphs.Length; p++)
            {
                if (p > 0)
                {
                    result.Append('\n');
                }
                int lineLength = 0;
                foreach (string word in paragraphs[p].Split(' '))
                {
                    if (lineLength > 0 && lineLength + 1 + word.Length > width)
                    {
                        result.Append('\n');
                        lineLength = 0;
                    }
                    else if (lineLength > 0)
                    {
                        result.Append(' ');
                        lineLength++;
                    }
                    result.Append(word);
                    lineLength += word.Length;
                }
            }
            return result.ToString();
        }
    }
}

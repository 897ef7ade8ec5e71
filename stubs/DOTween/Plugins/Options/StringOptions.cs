// Replacement for DOTween (small, working): the options of a DOText tween, and how its text is built at a point of the tween.
using System;
using System.Text;

namespace DG.Tweening.Plugins.Options
{
    public struct StringOptions
    {
        public bool richTextEnabled;
        public ScrambleMode scrambleMode;

        static readonly Random random = new Random();

        /// <summary>
        /// The first <c>t</c> part of <paramref name="end"/>'s characters, followed by the rest of
        /// <paramref name="start"/> or, when scrambling, by random characters up to the end's length.
        /// With rich text, tags are copied whole and not counted as characters.
        /// </summary>
        internal string Evaluate(string start, string end, float t)
        {
            start = start ?? string.Empty;
            end = end ?? string.Empty;
            t = Math.Clamp(t, 0f, 1f);
            int total = 0;
            for (int i = 0; i < end.Length; i++)
            {
                int tagEnd = TagEnd(end, i);
                if (tagEnd >= 0)
                {
                    i = tagEnd;
                    continue;
                }
                total++;
            }
            int shown = (int)Math.Round(total * t);

            StringBuilder text = new StringBuilder();
            int count = 0;
            for (int i = 0; i < end.Length; i++)
            {
                int tagEnd = TagEnd(end, i);
                if (tagEnd >= 0)
                {
                    text.Append(end, i, tagEnd - i + 1);
                    i = tagEnd;
                    continue;
                }
                if (count == shown)
                {
                    break;
                }
                text.Append(end[i]);
                count++;
            }
            if (scrambleMode == ScrambleMode.Numerals)
            {
                for (int i = shown; i < total; i++)
                {
                    text.Append((char)('0' + random.Next(10)));
                }
            }
            else if (start.Length > shown)
            {
                text.Append(start, shown, start.Length - shown);
            }
            return text.ToString();
        }

        int TagEnd(string s, int i)
        {
            if (!richTextEnabled || s[i] != '<')
            {
                return -1;
            }
            return s.IndexOf('>', i);
        }
    }
}

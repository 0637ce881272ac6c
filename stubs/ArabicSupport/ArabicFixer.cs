// Stand-in for the outside Arabic text plug-in (not the real thing), written from its caller
// (HelperFuncs.LineSplit) and the Unicode tables: Arabic Presentation Forms-B (U+FE70-FEFF) and,
// for the Persian letters, Forms-A. Letters take their contextual forms; the text comes back in
// visual (reversed) order.
using System.Collections.Generic;
using System.Text;

namespace ArabicSupport
{
	/// <summary>Shapes Arabic and Persian text for a renderer that draws left to right.</summary>
	public static class ArabicFixer
	{
		// Letter -> its isolated presentation form and how many forms it has. The forms follow
		// in the tables' order: isolated, final, initial, medial. Two-form letters (final only)
		// don't join the next letter; hamza has one form and joins nothing.
		private static readonly Dictionary<char, (int isolated, int forms)> Letters = new Dictionary<char, (int, int)>
		{
			['\u0621'] = (0xFE80, 1), // hamza
			['\u0622'] = (0xFE81, 2), ['\u0623'] = (0xFE83, 2), ['\u0624'] = (0xFE85, 2), // alef madda, alef hamza above, waw hamza
			['\u0625'] = (0xFE87, 2), ['\u0626'] = (0xFE89, 4), ['\u0627'] = (0xFE8D, 2), // alef hamza below, yeh hamza, alef
			['\u0628'] = (0xFE8F, 4), ['\u0629'] = (0xFE93, 2), ['\u062A'] = (0xFE95, 4), // beh, teh marbuta, teh
			['\u062B'] = (0xFE99, 4), ['\u062C'] = (0xFE9D, 4), ['\u062D'] = (0xFEA1, 4), // theh, jeem, hah
			['\u062E'] = (0xFEA5, 4), ['\u062F'] = (0xFEA9, 2), ['\u0630'] = (0xFEAB, 2), // khah, dal, thal
			['\u0631'] = (0xFEAD, 2), ['\u0632'] = (0xFEAF, 2), ['\u0633'] = (0xFEB1, 4), // reh, zain, seen
			['\u0634'] = (0xFEB5, 4), ['\u0635'] = (0xFEB9, 4), ['\u0636'] = (0xFEBD, 4), // sheen, sad, dad
			['\u0637'] = (0xFEC1, 4), ['\u0638'] = (0xFEC5, 4), ['\u0639'] = (0xFEC9, 4), // tah, zah, ain
			['\u063A'] = (0xFECD, 4), ['\u0641'] = (0xFED1, 4), ['\u0642'] = (0xFED5, 4), // ghain, feh, qaf
			['\u0643'] = (0xFED9, 4), ['\u0644'] = (0xFEDD, 4), ['\u0645'] = (0xFEE1, 4), // kaf, lam, meem
			['\u0646'] = (0xFEE5, 4), ['\u0647'] = (0xFEE9, 4), ['\u0648'] = (0xFEED, 2), // noon, heh, waw
			['\u0649'] = (0xFEEF, 2), ['\u064A'] = (0xFEF1, 4),                           // alef maksura, yeh
			['\u067E'] = (0xFB56, 4), ['\u0686'] = (0xFB7A, 4), ['\u0698'] = (0xFB8A, 2), // peh, tcheh, jeh
			['\u06A9'] = (0xFB8E, 4), ['\u06AF'] = (0xFB92, 4), ['\u06CC'] = (0xFBFC, 4), // keheh, gaf, farsi yeh
		};

		/// <summary>
		/// Returns <paramref name="text"/> with each Arabic or Persian letter in its contextual form
		/// (isolated, initial, medial or final), in visual (reversed) order; other characters are kept.
		/// showTashkeel is not used here; useHinduNumbers turns 0-9 into Arabic-Indic digits.
		/// </summary>
		public static string Fix(string text, bool showTashkeel, bool useHinduNumbers)
		{
			StringBuilder shaped = new StringBuilder(text.Length);
			for (int i = 0; i < text.Length; i++)
			{
				char c = text[i];
				if (!Letters.TryGetValue(c, out var letter))
				{
					shaped.Append(useHinduNumbers && c >= '0' && c <= '9' ? (char)(c - '0' + 0x0660) : c);
					continue;
				}
				// A letter joins the one before if that one has four forms, and the one after if it
				// has four forms itself and the next letter has more than one.
				bool joinsPrevious = letter.forms > 1 && i > 0 && Letters.TryGetValue(text[i - 1], out var previous) && previous.forms == 4;
				bool joinsNext = letter.forms == 4 && i + 1 < text.Length && Letters.TryGetValue(text[i + 1], out var next) && next.forms > 1;
				int form = joinsPrevious ? (joinsNext ? 3 : 1) : (joinsNext ? 2 : 0);
				shaped.Append((char)(letter.isolated + form));
			}

			char[] visual = shaped.ToString().ToCharArray();
			System.Array.Reverse(visual);
			return new string(visual);
		}
	}
}

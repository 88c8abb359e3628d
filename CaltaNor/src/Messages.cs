/*
 * Supplies the localized texts for the document preview window, keyed by language and message id.
 * The static constructor builds one dictionary per language and registers all three under their
 * Lang value in an outer dictionary. Get then looks up the message in the dictionary of whatever
 * Language currently holds. Language starts as Czech, and changing it affects every later Get
 * call.
 */
using System.Collections.Generic;

namespace CaltaNor
{
	/// <summary>
	/// Identifikačné čísla stringovych konštánt pre informačné správy.
	/// </summary>
	internal enum Msg
	{
		/// <summary>
		/// Members take implicit values from 0 in declaration order and serve as keys in each
		/// per-language dictionary.
		/// </summary>
		ViewImageTitle,
		ButtonDecreaseSize,
		ButtonIncreaseSize,
		ButtonOriginalSize,
        ButtonClose,
		Question,
		ButtonYes,
		ButtonNo,
		ButtonOk
	}
	
	/// <summary>
	/// Triedy poskytujúca prístup k stringovych konštántam pre informačné správy.
	/// </summary>
	internal class Txt
	{
		/// <summary>
		/// Outer key is the language and inner key the message id, so a lookup needs both to be
		/// present.
		/// </summary>
		private static Dictionary<Lang, Dictionary<Msg, string>> _messages;
		
		static Txt()
		{
			// Czech is the default until a caller sets Language.
			Language = Lang.Czech;
			
			Dictionary<Msg, string> cs = new Dictionary<Msg, string>();
			Dictionary<Msg, string> sk = new Dictionary<Msg, string>();
			Dictionary<Msg, string> en = new Dictionary<Msg, string>();
			
			_messages = new Dictionary<Lang, Dictionary<Msg, string>>();
			_messages.Add(Lang.Czech, cs);
			_messages.Add(Lang.Slovak, sk);
			_messages.Add(Lang.English, en);

            // Each message is added to all three dictionaries; a message missing from one language
            // would make Get throw KeyNotFoundException only while that language is selected.
            cs.Add(Msg.ViewImageTitle, "Náhled dokumentu");
            sk.Add(Msg.ViewImageTitle, "Náhľad dokumentu");
            en.Add(Msg.ViewImageTitle, "Document preview");

            cs.Add(Msg.ButtonDecreaseSize, "Zmenšit");
            sk.Add(Msg.ButtonDecreaseSize, "Zmenšiť");
            en.Add(Msg.ButtonDecreaseSize, "Zoom Out");

            cs.Add(Msg.ButtonIncreaseSize, "Zvětšit");
            sk.Add(Msg.ButtonIncreaseSize, "Zväčšiť");
            en.Add(Msg.ButtonIncreaseSize, "Zoom In");

            cs.Add(Msg.ButtonOriginalSize, "Skutečná velikost");
            sk.Add(Msg.ButtonOriginalSize, "Skutočná veľkosť");
            en.Add(Msg.ButtonOriginalSize, "Actual Size");

            cs.Add(Msg.ButtonClose, "Zavřít");
            sk.Add(Msg.ButtonClose, "Zatvoriť");
            en.Add(Msg.ButtonClose, "Close");
            
            cs.Add(Msg.Question, "Potvrzuji, že naskenovaný dokument je čitelný, odpovídá originálnímu dokumentu a je správným a požadovaným typem dokumentu.");
            sk.Add(Msg.Question, "Potvrdzujem, že naskenovaný dokument je čitateľný, zodpovedá originálnemu dokumentu a je správnym a požadovaným typom dokumentu.");
            en.Add(Msg.Question, "I declare that the scanned document is legible, it corresponds with the original document and it is correct and required type of document.");

            cs.Add(Msg.ButtonYes, "Ano");
            sk.Add(Msg.ButtonYes, "Áno");
            en.Add(Msg.ButtonYes, "Yes");

            cs.Add(Msg.ButtonNo, "Ne");
            sk.Add(Msg.ButtonNo, "Nie");
            en.Add(Msg.ButtonNo, "No");

            cs.Add(Msg.ButtonOk, "OK");
            sk.Add(Msg.ButtonOk, "OK");
            en.Add(Msg.ButtonOk, "OK");
		}
		
		/// <summary>
		/// Aktuálny jazyk používaný v informačných správach.
		/// Čo právě jazyka v stringov sa vyberie podľa hodnoty <see cref="Lang"/>.
		/// </summary>
		public static Lang Language
		{
			get;
			set;
		}
		
		public static string Get(Msg message)
		{
			// Two indexer lookups; this property setter does no range check, so an undefined Lang
			// value stored in Language makes this throw KeyNotFoundException.
			return _messages[Language][message];
		}
	}
}

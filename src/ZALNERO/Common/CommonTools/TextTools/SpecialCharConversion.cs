/*
 * Replaces letters from several Unicode blocks with plain Latin spellings, one UTF-16 character at
 * a time. A static constructor builds one shared Hashtable that maps char keys to replacement
 * strings. ConvertToAscii then walks its input, appending the table's string for each character it
 * finds there and the character itself for each one it does not. The table is filled once, before
 * the first call, and nothing writes to it afterwards, so every call only reads shared state. A
 * replacement is one to three characters long, so the output can be longer than the input, and
 * characters missing from the table come through unchanged.
 */
using System;
using System.Collections;


//
//	SpecialCharConversion.cs
//
//	Description: Contains static methods for dealing with conversion of 
//		special characters to text strings.
//


namespace ZALNERO.Common.CommonTools.TextTools
{
	/// <summary>
	/// Static class with no instance state: its only data is the character table below, and its
	/// only public entry point is ConvertToAscii.
	/// </summary>
	public static class SpecialCharConversion
	{
		#region Class Variables

		/// <summary>
		/// Hashtable for holding character information.
		/// This holds the Unicode characters and their representatives.  
		/// </summary>
		static private readonly System.Collections.Hashtable MCharacterTable;

		#endregion


		#region Constructors and Destructors

		/// <summary>
		/// The CLR runs this constructor once, before the first access to any member of the class,
		/// so ConvertToAscii always sees a fully built table. If it throws, for example because
		/// Hashtable.Add rejects a duplicate key, the CLR wraps the error in a
		/// TypeInitializationException, and every later use of the class fails the same way.
		/// </summary>
		static SpecialCharConversion()
		{
			
			// Initialize the character table...
			//
			// Latin-1 Supplement, Latin Extended-A, Latin Extended-B, IPA Extensions, 
			//	Spacing Modifier Letters, Latin Extended Additional, and halfwidths
			MCharacterTable = new System.Collections.Hashtable();

			// Must come after the Hashtable is created: InitializeCharacterTable calls Add on the
			// field, so running it first would throw a NullReferenceException inside the type
			// initializer.
			InitializeCharacterTable();					

		} // end SpecialCharConversion() constructor

		#endregion
		


		#region Public Methods


		/// <summary>
		/// Builds the result left to right, appending one piece per input character: either the
		/// mapped string or the character itself. An empty input skips the loop and returns an
		/// empty string. A null input throws a NullReferenceException when inputString.Length is
		/// read. The result is not guaranteed to be pure ASCII: unmapped non-ASCII characters pass
		/// through, and a few mapped values contain non-ASCII characters themselves. Because no
		/// value is longer than three characters, the output length is at most three times the
		/// input length.
		/// </summary>
		public static String ConvertToAscii( String inputString )
		{

			// declarations
			String strOut = "";
			// Holds one UTF-16 code unit, not a full code point. A character outside the Basic
			// Multilingual Plane arrives as two surrogate halves, neither of which is a table key,
			// so both are copied through unchanged and the pair stays intact.
			char charChar;

			int i;
			// Visits every index from 0 to Length - 1 exactly once, so each input unit adds
			// exactly one piece to the output, in the same order as the input.
			for ( i = 0; i < inputString.Length; i++ )
			{
				// Reads the character by index. The input string itself is never modified; all
				// output goes into the new strOut.
				charChar = inputString[ i ];

				if ( !MCharacterTable.Contains( charChar ) )				
				{
					// Copies an unmapped character as it is. This includes ASCII digits,
					// punctuation and whitespace, since only ASCII letters have entries, and every
					// code point in the gaps between the table's ranges.
					strOut = strOut + charChar;
				}
				else
				{
					strOut = strOut + MCharacterTable[ charChar ];
				}
			}

			// done
			return strOut;

		} // end ConvertToAscii( String inputString )



		/// <summary>
		/// Fills the character table with the known characters and their replacements.
		/// </summary>
		private static void InitializeCharacterTable()
		{

			// Basic Latin capitals map to themselves. Because unmapped characters also pass
			// through unchanged, these entries leave the output the same; they only make the
			// lookup succeed instead of fall through.
			MCharacterTable.Add( '\u0041', "A" );
			MCharacterTable.Add( '\u0042', "B" );
			MCharacterTable.Add( '\u0043', "C" );
			MCharacterTable.Add( '\u0044', "D" );
			MCharacterTable.Add( '\u0045', "E" );
			MCharacterTable.Add( '\u0046', "F" );
			MCharacterTable.Add( '\u0047', "G" );
			MCharacterTable.Add( '\u0048', "H" );
			MCharacterTable.Add( '\u0049', "I" );
			MCharacterTable.Add( '\u004A', "J" );
			MCharacterTable.Add( '\u004B', "K" );
			MCharacterTable.Add( '\u004C', "L" );
			MCharacterTable.Add( '\u004D', "M" );
			MCharacterTable.Add( '\u004E', "N" );
			MCharacterTable.Add( '\u004F', "O" );
			MCharacterTable.Add( '\u0050', "P" );
			MCharacterTable.Add( '\u0051', "Q" );
			MCharacterTable.Add( '\u0052', "R" );
			MCharacterTable.Add( '\u0053', "S" );
			MCharacterTable.Add( '\u0054', "T" );
			MCharacterTable.Add( '\u0055', "U" );
			MCharacterTable.Add( '\u0056', "V" );
			MCharacterTable.Add( '\u0057', "W" );
			MCharacterTable.Add( '\u0058', "X" );
			MCharacterTable.Add( '\u0059', "Y" );
			MCharacterTable.Add( '\u005A', "Z" );

			// Basic Latin small letters, also identity mappings with no effect on the output.
			MCharacterTable.Add( '\u0061', "a" );
			MCharacterTable.Add( '\u0062', "b" );
			MCharacterTable.Add( '\u0063', "c" );
			MCharacterTable.Add( '\u0064', "d" );
			MCharacterTable.Add( '\u0065', "e" );
			MCharacterTable.Add( '\u0066', "f" );
			MCharacterTable.Add( '\u0067', "g" );
			MCharacterTable.Add( '\u0068', "h" );
			MCharacterTable.Add( '\u0069', "i" );
			MCharacterTable.Add( '\u006A', "j" );
			MCharacterTable.Add( '\u006B', "k" );
			MCharacterTable.Add( '\u006C', "l" );
			MCharacterTable.Add( '\u006D', "m" );
			MCharacterTable.Add( '\u006E', "n" );
			MCharacterTable.Add( '\u006F', "o" );
			MCharacterTable.Add( '\u0070', "p" );
			MCharacterTable.Add( '\u0071', "q" );
			MCharacterTable.Add( '\u0072', "r" );
			MCharacterTable.Add( '\u0073', "s" );
			MCharacterTable.Add( '\u0074', "t" );
			MCharacterTable.Add( '\u0075', "u" );
			MCharacterTable.Add( '\u0076', "v" );
			MCharacterTable.Add( '\u0077', "w" );
			MCharacterTable.Add( '\u0078', "x" );
			MCharacterTable.Add( '\u0079', "y" );
			MCharacterTable.Add( '\u007A', "z" );

			// The two ordinal indicator characters of Latin-1 Supplement map to small "a" and "o".
			MCharacterTable.Add( '\u00AA', "a" );
			MCharacterTable.Add( '\u00BA', "o" );

			MCharacterTable.Add( '\u00C0', "A" );
			MCharacterTable.Add( '\u00C1', "A" );
			MCharacterTable.Add( '\u00C2', "A" );
			MCharacterTable.Add( '\u00C3', "A" );
			MCharacterTable.Add( '\u00C4', "A" );
			MCharacterTable.Add( '\u00C5', "Aa" );
			MCharacterTable.Add( '\u00C6', "Ae" );
			MCharacterTable.Add( '\u00C7', "C" );
			MCharacterTable.Add( '\u00C8', "E" );
			MCharacterTable.Add( '\u00C9', "E" );
			MCharacterTable.Add( '\u00CA', "E" );
			MCharacterTable.Add( '\u00CB', "E" );
			MCharacterTable.Add( '\u00CC', "I" );
			MCharacterTable.Add( '\u00CD', "I" );
			MCharacterTable.Add( '\u00CE', "I" );
			MCharacterTable.Add( '\u00CF', "I" );
			MCharacterTable.Add( '\u00D0', "D" );
			MCharacterTable.Add( '\u00D1', "N" );
			MCharacterTable.Add( '\u00D2', "O" );
			MCharacterTable.Add( '\u00D3', "O" );
			MCharacterTable.Add( '\u00D4', "O" );
			MCharacterTable.Add( '\u00D5', "O" );
			MCharacterTable.Add( '\u00D6', "O" );
			MCharacterTable.Add( '\u00D8', "Oe" );
			MCharacterTable.Add( '\u00D9', "U" );
			MCharacterTable.Add( '\u00DA', "U" );
			MCharacterTable.Add( '\u00DB', "U" );
			MCharacterTable.Add( '\u00DC', "U" );
			MCharacterTable.Add( '\u00DD', "Y" );
			MCharacterTable.Add( '\u00DE', "Th" );
			// Maps to a single "s", so the output keeps the same length as the input for this
			// character.
			MCharacterTable.Add( '\u00DF', "s" );
			MCharacterTable.Add( '\u00E0', "a" );
			MCharacterTable.Add( '\u00E1', "a" );
			MCharacterTable.Add( '\u00E2', "a" );
			MCharacterTable.Add( '\u00E3', "a" );
			MCharacterTable.Add( '\u00E4', "a" );
			MCharacterTable.Add( '\u00E5', "aa" );
			MCharacterTable.Add( '\u00E6', "ae" );
			MCharacterTable.Add( '\u00E7', "c" );
			MCharacterTable.Add( '\u00E8', "e" );
			MCharacterTable.Add( '\u00E9', "e" );
			MCharacterTable.Add( '\u00EA', "e" );
			MCharacterTable.Add( '\u00EB', "e" );
			MCharacterTable.Add( '\u00EC', "i" );
			MCharacterTable.Add( '\u00ED', "i" );
			MCharacterTable.Add( '\u00EE', "i" );
			MCharacterTable.Add( '\u00EF', "i" );
			MCharacterTable.Add( '\u00F0', "d" );
			MCharacterTable.Add( '\u00F1', "n" );
			MCharacterTable.Add( '\u00F2', "o" );
			MCharacterTable.Add( '\u00F3', "o" );
			MCharacterTable.Add( '\u00F4', "o" );
			MCharacterTable.Add( '\u00F5', "o" );
			MCharacterTable.Add( '\u00F6', "o" );
			MCharacterTable.Add( '\u00F8', "oe" );
			MCharacterTable.Add( '\u00F9', "u" );
			MCharacterTable.Add( '\u00FA', "u" );
			MCharacterTable.Add( '\u00FB', "u" );
			MCharacterTable.Add( '\u00FC', "u" );
			MCharacterTable.Add( '\u00FD', "y" );
			MCharacterTable.Add( '\u00FE', "th" );
			MCharacterTable.Add( '\u00FF', "y" );

			MCharacterTable.Add( '\u0100', "A" );
			MCharacterTable.Add( '\u0101', "a" );
			MCharacterTable.Add( '\u0102', "A" );
			MCharacterTable.Add( '\u0103', "a" );
			MCharacterTable.Add( '\u0104', "A" );
			MCharacterTable.Add( '\u0105', "a" );
			MCharacterTable.Add( '\u0106', "C" );
			MCharacterTable.Add( '\u0107', "c" );
			MCharacterTable.Add( '\u0108', "C" );
			MCharacterTable.Add( '\u0109', "c" );
			MCharacterTable.Add( '\u010A', "C" );
			MCharacterTable.Add( '\u010B', "c" );
			MCharacterTable.Add( '\u010C', "C" );
			MCharacterTable.Add( '\u010D', "c" );
			MCharacterTable.Add( '\u010E', "D" );
			MCharacterTable.Add( '\u010F', "d" );
			MCharacterTable.Add( '\u0110', "D" );
			MCharacterTable.Add( '\u0111', "d" );
			MCharacterTable.Add( '\u0112', "E" );
			MCharacterTable.Add( '\u0113', "e" );
			MCharacterTable.Add( '\u0114', "E" );
			MCharacterTable.Add( '\u0115', "e" );
			MCharacterTable.Add( '\u0116', "E" );
			MCharacterTable.Add( '\u0117', "e" );
			MCharacterTable.Add( '\u0118', "E" );
			MCharacterTable.Add( '\u0119', "e" );
			MCharacterTable.Add( '\u011A', "E" );
			MCharacterTable.Add( '\u011B', "e" );
			MCharacterTable.Add( '\u011C', "G" );
			MCharacterTable.Add( '\u011D', "g" );
			MCharacterTable.Add( '\u011E', "G" );
			MCharacterTable.Add( '\u011F', "g" );
			MCharacterTable.Add( '\u0120', "G" );
			MCharacterTable.Add( '\u0121', "g" );
			MCharacterTable.Add( '\u0122', "G" );
			MCharacterTable.Add( '\u0123', "g" );
			MCharacterTable.Add( '\u0124', "H" );
			MCharacterTable.Add( '\u0125', "h" );
			MCharacterTable.Add( '\u0126', "H" );
			MCharacterTable.Add( '\u0127', "h" );
			MCharacterTable.Add( '\u0128', "I" );
			MCharacterTable.Add( '\u0129', "i" );
			MCharacterTable.Add( '\u012A', "I" );
			MCharacterTable.Add( '\u012B', "i" );
			MCharacterTable.Add( '\u012C', "I" );
			MCharacterTable.Add( '\u012D', "i" );
			MCharacterTable.Add( '\u012E', "I" );
			MCharacterTable.Add( '\u012F', "i" );
			MCharacterTable.Add( '\u0130', "I" );
			MCharacterTable.Add( '\u0131', "i" );
			MCharacterTable.Add( '\u0132', "I" );
			MCharacterTable.Add( '\u0133', "i" );
			MCharacterTable.Add( '\u0134', "J" );
			MCharacterTable.Add( '\u0135', "j" );
			MCharacterTable.Add( '\u0136', "K" );
			MCharacterTable.Add( '\u0137', "k" );
			MCharacterTable.Add( '\u0138', "k" );
			MCharacterTable.Add( '\u0139', "L" );
			MCharacterTable.Add( '\u013A', "l" );
			MCharacterTable.Add( '\u013B', "L" );
			MCharacterTable.Add( '\u013C', "l" );
			MCharacterTable.Add( '\u013D', "L" );
			MCharacterTable.Add( '\u013E', "l" );
			MCharacterTable.Add( '\u013F', "L" );
			MCharacterTable.Add( '\u0140', "l" );
			MCharacterTable.Add( '\u0141', "L" );
			MCharacterTable.Add( '\u0142', "l" );
			MCharacterTable.Add( '\u0143', "N" );
			MCharacterTable.Add( '\u0144', "n" );
			MCharacterTable.Add( '\u0145', "N" );
			MCharacterTable.Add( '\u0146', "n" );
			MCharacterTable.Add( '\u0147', "N" );
			MCharacterTable.Add( '\u0148', "n" );
			// The replacement holds an apostrophe before the letter, so it adds two characters,
			// one of them punctuation.
			MCharacterTable.Add( '\u0149', "'n" );
			// Capital maps to two capitals, "NG", and its small partner on the next entry maps to
			// "ng".
			MCharacterTable.Add( '\u014A', "NG" );
			MCharacterTable.Add( '\u014B', "ng" );
			MCharacterTable.Add( '\u014C', "O" );
			MCharacterTable.Add( '\u014D', "o" );
			MCharacterTable.Add( '\u014E', "O" );
			MCharacterTable.Add( '\u014F', "o" );
			MCharacterTable.Add( '\u0150', "O" );
			MCharacterTable.Add( '\u0151', "o" );
			// Two-letter replacements that keep case: "OE" for the capital and "oe" for the small
			// form.
			MCharacterTable.Add( '\u0152', "OE" );
			MCharacterTable.Add( '\u0153', "oe" );
			MCharacterTable.Add( '\u0154', "R" );
			MCharacterTable.Add( '\u0155', "r" );
			MCharacterTable.Add( '\u0156', "R" );
			MCharacterTable.Add( '\u0157', "r" );
			MCharacterTable.Add( '\u0158', "R" );
			MCharacterTable.Add( '\u0159', "r" );
			MCharacterTable.Add( '\u015A', "S" );
			MCharacterTable.Add( '\u015B', "s" );
			MCharacterTable.Add( '\u015C', "S" );
			MCharacterTable.Add( '\u015D', "s" );
			MCharacterTable.Add( '\u015E', "S" );
			MCharacterTable.Add( '\u015F', "s" );
			MCharacterTable.Add( '\u0160', "S" );
			MCharacterTable.Add( '\u0161', "s" );
			MCharacterTable.Add( '\u0162', "T" );
			MCharacterTable.Add( '\u0163', "t" );
			MCharacterTable.Add( '\u0164', "T" );
			MCharacterTable.Add( '\u0165', "t" );
			MCharacterTable.Add( '\u0166', "T" );
			MCharacterTable.Add( '\u0167', "t" );
			MCharacterTable.Add( '\u0168', "U" );
			MCharacterTable.Add( '\u0169', "u" );
			MCharacterTable.Add( '\u016A', "U" );
			MCharacterTable.Add( '\u016B', "u" );
			MCharacterTable.Add( '\u016C', "U" );
			MCharacterTable.Add( '\u016D', "u" );
			MCharacterTable.Add( '\u016E', "U" );
			MCharacterTable.Add( '\u016F', "u" );
			MCharacterTable.Add( '\u0170', "U" );
			MCharacterTable.Add( '\u0171', "u" );
			MCharacterTable.Add( '\u0172', "U" );
			MCharacterTable.Add( '\u0173', "u" );
			MCharacterTable.Add( '\u0174', "W" );
			MCharacterTable.Add( '\u0175', "w" );
			MCharacterTable.Add( '\u0176', "Y" );
			MCharacterTable.Add( '\u0177', "y" );
			MCharacterTable.Add( '\u0178', "Y" );
			MCharacterTable.Add( '\u0179', "Z" );
			MCharacterTable.Add( '\u017A', "z" );
			MCharacterTable.Add( '\u017B', "Z" );
			MCharacterTable.Add( '\u017C', "z" );
			MCharacterTable.Add( '\u017D', "Z" );
			MCharacterTable.Add( '\u017E', "z" );
			MCharacterTable.Add( '\u017F', "s" );


			MCharacterTable.Add( '\u0180', "b" );
			MCharacterTable.Add( '\u0181', "B" );
			MCharacterTable.Add( '\u0182', "B" );
			MCharacterTable.Add( '\u0183', "b" );
			// Not every target is a letter: these map to the digit "6", and other entries below
			// map to "2" and "5".
			MCharacterTable.Add( '\u0184', "6" );
			MCharacterTable.Add( '\u0185', "6" );
			MCharacterTable.Add( '\u0186', "O" );
			MCharacterTable.Add( '\u0187', "C" );
			MCharacterTable.Add( '\u0188', "c" );
			MCharacterTable.Add( '\u0189', "D" );
			MCharacterTable.Add( '\u018A', "D" );
			MCharacterTable.Add( '\u018B', "D" );
			MCharacterTable.Add( '\u018C', "d" );
			MCharacterTable.Add( '\u018D', "d" );
			MCharacterTable.Add( '\u018E', "E" );
			MCharacterTable.Add( '\u018F', "E" );
			MCharacterTable.Add( '\u0190', "E" );
			MCharacterTable.Add( '\u0191', "F" );
			MCharacterTable.Add( '\u0192', "f" );
			MCharacterTable.Add( '\u0193', "G" );
			MCharacterTable.Add( '\u0194', "G" );
			MCharacterTable.Add( '\u0195', "hv" );
			MCharacterTable.Add( '\u0196', "I" );
			MCharacterTable.Add( '\u0197', "I" );
			MCharacterTable.Add( '\u0198', "K" );
			MCharacterTable.Add( '\u0199', "k" );
			MCharacterTable.Add( '\u019A', "l" );
			MCharacterTable.Add( '\u019B', "l" );
			MCharacterTable.Add( '\u019C', "M" );
			MCharacterTable.Add( '\u019D', "N" );
			MCharacterTable.Add( '\u019E', "n" );
			MCharacterTable.Add( '\u019F', "O" );
			MCharacterTable.Add( '\u01A0', "O" );
			MCharacterTable.Add( '\u01A1', "o" );
			// Two-letter replacements in both cases: "OI" and "oi". The entry after the next one
			// gives "YR".
			MCharacterTable.Add( '\u01A2', "OI" );
			MCharacterTable.Add( '\u01A3', "oi" );
			MCharacterTable.Add( '\u01A4', "P" );
			MCharacterTable.Add( '\u01A5', "p" );
			MCharacterTable.Add( '\u01A6', "YR" );
			MCharacterTable.Add( '\u01A7', "2" );
			MCharacterTable.Add( '\u01A8', "2" );
			MCharacterTable.Add( '\u01A9', "S" );
			MCharacterTable.Add( '\u01AA', "s" );
			MCharacterTable.Add( '\u01AB', "t" );
			MCharacterTable.Add( '\u01AC', "T" );
			MCharacterTable.Add( '\u01AD', "t" );
			MCharacterTable.Add( '\u01AE', "T" );
			MCharacterTable.Add( '\u01AF', "U" );
			MCharacterTable.Add( '\u01B0', "u" );
			MCharacterTable.Add( '\u01B1', "u" );
			MCharacterTable.Add( '\u01B2', "V" );
			MCharacterTable.Add( '\u01B3', "Y" );
			MCharacterTable.Add( '\u01B4', "y" );
			MCharacterTable.Add( '\u01B5', "Z" );
			MCharacterTable.Add( '\u01B6', "z" );
			MCharacterTable.Add( '\u01B7', "Z" );
			MCharacterTable.Add( '\u01B8', "Z" );
			MCharacterTable.Add( '\u01B9', "Z" );
			MCharacterTable.Add( '\u01BA', "z" );
			MCharacterTable.Add( '\u01BB', "2" );
			MCharacterTable.Add( '\u01BC', "5" );
			MCharacterTable.Add( '\u01BD', "5" );
			// The replacement value is itself a non-ASCII character, so a result built from this
			// entry is not pure ASCII.
			MCharacterTable.Add( '\u01BE', "´" );
			MCharacterTable.Add( '\u01BF', "w" );

			// Four consecutive keys all map to the ASCII "!", so distinct input characters become
			// the same output.
			MCharacterTable.Add( '\u01C0', "!" );
			MCharacterTable.Add( '\u01C1', "!" );
			MCharacterTable.Add( '\u01C2', "!" );
			MCharacterTable.Add( '\u01C3', "!" );
			// Maps to the two capitals "DZ"; the following key gives the same string.
			MCharacterTable.Add( '\u01C4', "DZ" );
			MCharacterTable.Add( '\u01C5', "DZ" );
			MCharacterTable.Add( '\u01C6', "d" );
			// Case follows the entry: "Lj" for the first two keys and "lj" for the third. The NJ
			// group after it follows a similar pattern.
			MCharacterTable.Add( '\u01C7', "Lj" );
			MCharacterTable.Add( '\u01C8', "Lj" );
			MCharacterTable.Add( '\u01C9', "lj" );
			MCharacterTable.Add( '\u01CA', "NJ" );
			MCharacterTable.Add( '\u01CB', "NJ" );
			MCharacterTable.Add( '\u01CC', "nj" );
			MCharacterTable.Add( '\u01CD', "A" );
			MCharacterTable.Add( '\u01CE', "a" );
			MCharacterTable.Add( '\u01CF', "I" );
			MCharacterTable.Add( '\u01D0', "i" );
			MCharacterTable.Add( '\u01D1', "O" );
			MCharacterTable.Add( '\u01D2', "o" );
			MCharacterTable.Add( '\u01D3', "U" );
			MCharacterTable.Add( '\u01D4', "u" );
			MCharacterTable.Add( '\u01D5', "U" );
			MCharacterTable.Add( '\u01D6', "u" );
			MCharacterTable.Add( '\u01D7', "U" );
			MCharacterTable.Add( '\u01D8', "u" );
			MCharacterTable.Add( '\u01D9', "U" );
			MCharacterTable.Add( '\u01DA', "u" );
			MCharacterTable.Add( '\u01DB', "U" );
			MCharacterTable.Add( '\u01DC', "u" );
			MCharacterTable.Add( '\u01DD', "e" );
			MCharacterTable.Add( '\u01DE', "A" );
			MCharacterTable.Add( '\u01DF', "a" );

			MCharacterTable.Add( '\u01E0', "A" );
			MCharacterTable.Add( '\u01E1', "a" );
			MCharacterTable.Add( '\u01E2', "AE" );
			MCharacterTable.Add( '\u01E3', "ae" );
			MCharacterTable.Add( '\u01E4', "G" );
			MCharacterTable.Add( '\u01E5', "g" );
			MCharacterTable.Add( '\u01E6', "G" );
			MCharacterTable.Add( '\u01E7', "g" );
			MCharacterTable.Add( '\u01E8', "K" );
			MCharacterTable.Add( '\u01E9', "k" );
			MCharacterTable.Add( '\u01EA', "O" );
			MCharacterTable.Add( '\u01EB', "o" );
			MCharacterTable.Add( '\u01EC', "O" );
			MCharacterTable.Add( '\u01ED', "o" );
			MCharacterTable.Add( '\u01EE', "Z" );
			MCharacterTable.Add( '\u01EF', "Z" );
			MCharacterTable.Add( '\u01F0', "j" );
			MCharacterTable.Add( '\u01F1', "DZ" );
			MCharacterTable.Add( '\u01F2', "DZ" );
			MCharacterTable.Add( '\u01F3', "dz" );
			MCharacterTable.Add( '\u01F4', "G" );
			MCharacterTable.Add( '\u01F5', "g" );
			MCharacterTable.Add( '\u01F6', "hv" );
			MCharacterTable.Add( '\u01F7', "w" );
			MCharacterTable.Add( '\u01F8', "N" );
			MCharacterTable.Add( '\u01F9', "n" );
			MCharacterTable.Add( '\u01FA', "A" );
			MCharacterTable.Add( '\u01FB', "a" );
			MCharacterTable.Add( '\u01FC', "AE" );
			MCharacterTable.Add( '\u01FD', "ae" );
			MCharacterTable.Add( '\u01FE', "O" );
			MCharacterTable.Add( '\u01FF', "o" );


			MCharacterTable.Add( '\u0200', "A" );
			MCharacterTable.Add( '\u0201', "a" );
			MCharacterTable.Add( '\u0202', "A" );
			MCharacterTable.Add( '\u0203', "a" );
			MCharacterTable.Add( '\u0204', "E" );
			MCharacterTable.Add( '\u0205', "e" );
			MCharacterTable.Add( '\u0206', "E" );
			MCharacterTable.Add( '\u0207', "e" );
			MCharacterTable.Add( '\u0208', "I" );
			MCharacterTable.Add( '\u0209', "i" );
			MCharacterTable.Add( '\u020A', "I" );
			MCharacterTable.Add( '\u020B', "i" );
			MCharacterTable.Add( '\u020C', "O" );
			MCharacterTable.Add( '\u020D', "o" );
			MCharacterTable.Add( '\u020E', "O" );
			MCharacterTable.Add( '\u020F', "o" );
			MCharacterTable.Add( '\u0210', "R" );
			MCharacterTable.Add( '\u0211', "r" );
			MCharacterTable.Add( '\u0212', "R" );
			MCharacterTable.Add( '\u0213', "r" );
			MCharacterTable.Add( '\u0214', "U" );
			MCharacterTable.Add( '\u0215', "u" );
			MCharacterTable.Add( '\u0216', "U" );
			MCharacterTable.Add( '\u0217', "u" );
			MCharacterTable.Add( '\u0218', "S" );
			MCharacterTable.Add( '\u0219', "s" );
			MCharacterTable.Add( '\u021A', "T" );
			MCharacterTable.Add( '\u021B', "t" );
			MCharacterTable.Add( '\u021C', "Z" );
			MCharacterTable.Add( '\u021D', "z" );
			MCharacterTable.Add( '\u021E', "H" );
			MCharacterTable.Add( '\u021F', "h" );

			MCharacterTable.Add( '\u0220', "N" );
			MCharacterTable.Add( '\u0221', "d" );
			// Two-letter replacements "OU" and "ou".
			MCharacterTable.Add( '\u0222', "OU" );
			MCharacterTable.Add( '\u0223', "ou" );
			MCharacterTable.Add( '\u0224', "Z" );
			MCharacterTable.Add( '\u0225', "z" );
			MCharacterTable.Add( '\u0226', "A" );
			MCharacterTable.Add( '\u0227', "a" );
			MCharacterTable.Add( '\u0228', "E" );
			MCharacterTable.Add( '\u0229', "e" );
			MCharacterTable.Add( '\u022A', "O" );
			MCharacterTable.Add( '\u022B', "o" );
			MCharacterTable.Add( '\u022C', "O" );
			MCharacterTable.Add( '\u022D', "o" );
			MCharacterTable.Add( '\u022E', "O" );
			MCharacterTable.Add( '\u022F', "o" );

			MCharacterTable.Add( '\u0230', "O" );
			MCharacterTable.Add( '\u0231', "o" );
			MCharacterTable.Add( '\u0232', "Y" );
			MCharacterTable.Add( '\u0233', "y" );
			MCharacterTable.Add( '\u0234', "l" );
			MCharacterTable.Add( '\u0235', "n" );
			MCharacterTable.Add( '\u0236', "t" );

			MCharacterTable.Add( '\u0250', "a" );
			MCharacterTable.Add( '\u0251', "a" );
			MCharacterTable.Add( '\u0252', "a" );
			MCharacterTable.Add( '\u0253', "b" );
			MCharacterTable.Add( '\u0254', "o" );
			MCharacterTable.Add( '\u0255', "c" );
			MCharacterTable.Add( '\u0256', "d" );
			MCharacterTable.Add( '\u0257', "d" );
			MCharacterTable.Add( '\u0258', "e" );
			MCharacterTable.Add( '\u0259', "e" );
			MCharacterTable.Add( '\u025A', "e" );
			MCharacterTable.Add( '\u025B', "e" );
			MCharacterTable.Add( '\u025C', "e" );
			MCharacterTable.Add( '\u025D', "e" );
			MCharacterTable.Add( '\u025E', "e" );
			MCharacterTable.Add( '\u025F', "j" );

			MCharacterTable.Add( '\u0260', "g" );
			MCharacterTable.Add( '\u0261', "g" );
			MCharacterTable.Add( '\u0262', "G" );
			MCharacterTable.Add( '\u0263', "g" );
			MCharacterTable.Add( '\u0264', "y" );
			MCharacterTable.Add( '\u0265', "h" );
			MCharacterTable.Add( '\u0266', "h" );
			MCharacterTable.Add( '\u0267', "h" );
			MCharacterTable.Add( '\u0268', "i" );
			MCharacterTable.Add( '\u0269', "i" );
			MCharacterTable.Add( '\u026A', "I" );
			MCharacterTable.Add( '\u026B', "l" );
			MCharacterTable.Add( '\u026C', "l" );
			MCharacterTable.Add( '\u026D', "l" );
			MCharacterTable.Add( '\u026E', "lz" );
			MCharacterTable.Add( '\u026F', "m" );

			MCharacterTable.Add( '\u0270', "m" );
			MCharacterTable.Add( '\u0271', "m" );
			MCharacterTable.Add( '\u0272', "n" );
			MCharacterTable.Add( '\u0273', "n" );
			MCharacterTable.Add( '\u0274', "N" );
			MCharacterTable.Add( '\u0275', "o" );
			MCharacterTable.Add( '\u0276', "OE" );
			MCharacterTable.Add( '\u0277', "o" );
			// Maps to the two letters "ph".
			MCharacterTable.Add( '\u0278', "ph" );
			MCharacterTable.Add( '\u0279', "r" );
			MCharacterTable.Add( '\u027A', "r" );
			MCharacterTable.Add( '\u027B', "r" );
			MCharacterTable.Add( '\u027C', "r" );
			MCharacterTable.Add( '\u027D', "r" );
			MCharacterTable.Add( '\u027E', "r" );
			MCharacterTable.Add( '\u027F', "r" );

			// Maps to a capital "R", while the entry after it maps to small "r".
			MCharacterTable.Add( '\u0280', "R" );
			MCharacterTable.Add( '\u0281', "r" );
			MCharacterTable.Add( '\u0282', "s" );
			MCharacterTable.Add( '\u0283', "s" );
			MCharacterTable.Add( '\u0284', "j" );
			MCharacterTable.Add( '\u0285', "s" );
			MCharacterTable.Add( '\u0286', "s" );
			MCharacterTable.Add( '\u0287', "y" );
			MCharacterTable.Add( '\u0288', "t" );
			MCharacterTable.Add( '\u0289', "u" );
			MCharacterTable.Add( '\u028A', "u" );
			MCharacterTable.Add( '\u028B', "u" );
			MCharacterTable.Add( '\u028C', "v" );
			MCharacterTable.Add( '\u028D', "w" );
			MCharacterTable.Add( '\u028E', "y" );
			MCharacterTable.Add( '\u028F', "Y" );

			MCharacterTable.Add( '\u0290', "z" );
			MCharacterTable.Add( '\u0291', "z" );
			MCharacterTable.Add( '\u0292', "z" );
			MCharacterTable.Add( '\u0293', "z" );
			MCharacterTable.Add( '\u0294', "'" );
			MCharacterTable.Add( '\u0295', "'" );
			MCharacterTable.Add( '\u0296', "'" );
			MCharacterTable.Add( '\u0297', "C" );
			// The two-character value includes a non-ASCII character after the "O", so this output
			// is not pure ASCII.
			MCharacterTable.Add( '\u0298', "O˜" );
			MCharacterTable.Add( '\u0299', "B" );
			MCharacterTable.Add( '\u029A', "e" );
			MCharacterTable.Add( '\u029B', "G" );
			MCharacterTable.Add( '\u029C', "H" );
			MCharacterTable.Add( '\u029D', "j" );
			MCharacterTable.Add( '\u029E', "k" );
			MCharacterTable.Add( '\u029F', "L" );

			MCharacterTable.Add( '\u02A0', "q" );
			MCharacterTable.Add( '\u02A1', "'" );
			MCharacterTable.Add( '\u02A2', "'" );
			// Run of two-letter replacements: three keys give "dz" and two give "ts".
			MCharacterTable.Add( '\u02A3', "dz" );
			MCharacterTable.Add( '\u02A4', "dz" );
			MCharacterTable.Add( '\u02A5', "dz" );
			MCharacterTable.Add( '\u02A6', "ts" );
			MCharacterTable.Add( '\u02A7', "ts" );
			// The replacement value is a non-ASCII character rather than Latin letters, so it
			// passes a non-ASCII character into the result.
			MCharacterTable.Add( '\u02A8', "ʨ" );
			MCharacterTable.Add( '\u02A9', "fn" );
			MCharacterTable.Add( '\u02AA', "ls" );
			MCharacterTable.Add( '\u02AB', "lz" );
			MCharacterTable.Add( '\u02AC', "w" );
			MCharacterTable.Add( '\u02AD', "t" );
			MCharacterTable.Add( '\u02AE', "h" );
			MCharacterTable.Add( '\u02AF', "h" );

			MCharacterTable.Add( '\u02B0', "h" );
			MCharacterTable.Add( '\u02B1', "h" );
			MCharacterTable.Add( '\u02B2', "j" );
			MCharacterTable.Add( '\u02B3', "r" );
			MCharacterTable.Add( '\u02B4', "r" );
			MCharacterTable.Add( '\u02B5', "r" );
			MCharacterTable.Add( '\u02B6', "R" );
			MCharacterTable.Add( '\u02B7', "w" );
			MCharacterTable.Add( '\u02B8', "y" );

			MCharacterTable.Add( '\u02E1', "l" );
			MCharacterTable.Add( '\u02E2', "s" );
			MCharacterTable.Add( '\u02E3', "x" );
			// Maps to an apostrophe, not a letter.
			MCharacterTable.Add( '\u02E4', "'" );


			MCharacterTable.Add( '\u1D00', "A" );
			MCharacterTable.Add( '\u1D01', "AE" );
			MCharacterTable.Add( '\u1D02', "ae" );
			MCharacterTable.Add( '\u1D03', "B" );
			MCharacterTable.Add( '\u1D04', "C" );
			MCharacterTable.Add( '\u1D05', "D" );
			MCharacterTable.Add( '\u1D06', "TH" );
			MCharacterTable.Add( '\u1D07', "E" );
			MCharacterTable.Add( '\u1D08', "e" );
			MCharacterTable.Add( '\u1D09', "i" );
			MCharacterTable.Add( '\u1D0A', "J" );
			MCharacterTable.Add( '\u1D0B', "K" );
			MCharacterTable.Add( '\u1D0C', "L" );
			MCharacterTable.Add( '\u1D0D', "M" );
			MCharacterTable.Add( '\u1D0E', "N" );
			MCharacterTable.Add( '\u1D0F', "O" );

			MCharacterTable.Add( '\u1D10', "O" );
			MCharacterTable.Add( '\u1D11', "o" );
			MCharacterTable.Add( '\u1D12', "o" );
			MCharacterTable.Add( '\u1D13', "o" );
			// Two-letter replacements "oe" and "ou".
			MCharacterTable.Add( '\u1D14', "oe" );
			MCharacterTable.Add( '\u1D15', "ou" );
			MCharacterTable.Add( '\u1D16', "o" );
			MCharacterTable.Add( '\u1D17', "o" );
			MCharacterTable.Add( '\u1D18', "P" );
			MCharacterTable.Add( '\u1D19', "R" );
			MCharacterTable.Add( '\u1D1A', "R" );
			MCharacterTable.Add( '\u1D1B', "T" );
			MCharacterTable.Add( '\u1D1C', "U" );
			MCharacterTable.Add( '\u1D1D', "u" );
			MCharacterTable.Add( '\u1D1E', "u" );
			MCharacterTable.Add( '\u1D1F', "m" );

			MCharacterTable.Add( '\u1D20', "V" );
			MCharacterTable.Add( '\u1D21', "W" );
			MCharacterTable.Add( '\u1D22', "Z" );
			// One of the three-character replacements. Together with "ffi" and "ffl" below, these
			// are the longest values in the table and set the three-to-one bound on output growth.
			MCharacterTable.Add( '\u1D23', "EZH" );
			MCharacterTable.Add( '\u1D24', "'" );
			MCharacterTable.Add( '\u1D25', "L" );

			MCharacterTable.Add( '\u1D2C', "A" );
			MCharacterTable.Add( '\u1D2D', "AE" );
			MCharacterTable.Add( '\u1D2E', "B" );
			MCharacterTable.Add( '\u1D2F', "B" );
			MCharacterTable.Add( '\u1D30', "D" );
			MCharacterTable.Add( '\u1D31', "E" );
			MCharacterTable.Add( '\u1D32', "E" );
			MCharacterTable.Add( '\u1D33', "G" );
			MCharacterTable.Add( '\u1D34', "H" );
			MCharacterTable.Add( '\u1D35', "I" );
			MCharacterTable.Add( '\u1D36', "J" );
			MCharacterTable.Add( '\u1D37', "K" );
			MCharacterTable.Add( '\u1D38', "L" );
			MCharacterTable.Add( '\u1D39', "M" );
			MCharacterTable.Add( '\u1D3A', "N" );
			MCharacterTable.Add( '\u1D3B', "N" );

			MCharacterTable.Add( '\u1D3C', "O" );
			MCharacterTable.Add( '\u1D3D', "OU" );
			MCharacterTable.Add( '\u1D3E', "P" );
			MCharacterTable.Add( '\u1D3F', "R" );
			MCharacterTable.Add( '\u1D40', "T" );
			MCharacterTable.Add( '\u1D41', "U" );
			MCharacterTable.Add( '\u1D42', "W" );

			MCharacterTable.Add( '\u1D43', "a" );
			MCharacterTable.Add( '\u1D44', "a" );
			MCharacterTable.Add( '\u1D46', "ae" );
			MCharacterTable.Add( '\u1D47', "b" );
			MCharacterTable.Add( '\u1D48', "d" );
			MCharacterTable.Add( '\u1D49', "e" );
			MCharacterTable.Add( '\u1D4A', "e" );
			MCharacterTable.Add( '\u1D4B', "e" );
			MCharacterTable.Add( '\u1D4C', "e" );
			MCharacterTable.Add( '\u1D4D', "g" );
			MCharacterTable.Add( '\u1D4E', "i" );
			MCharacterTable.Add( '\u1D4F', "k" );
			MCharacterTable.Add( '\u1D50', "m" );
			MCharacterTable.Add( '\u1D51', "g" );
			MCharacterTable.Add( '\u1D52', "o" );

			MCharacterTable.Add( '\u1D53', "o" );
			MCharacterTable.Add( '\u1D54', "o" );
			MCharacterTable.Add( '\u1D55', "o" );
			MCharacterTable.Add( '\u1D56', "p" );
			MCharacterTable.Add( '\u1D57', "t" );
			MCharacterTable.Add( '\u1D58', "u" );
			MCharacterTable.Add( '\u1D59', "u" );
			MCharacterTable.Add( '\u1D5A', "m" );
			MCharacterTable.Add( '\u1D5B', "v" );

			MCharacterTable.Add( '\u1D62', "i" );
			MCharacterTable.Add( '\u1D63', "r" );
			MCharacterTable.Add( '\u1D64', "u" );
			MCharacterTable.Add( '\u1D65', "v" );
			// Last Phonetic Extensions entry; it gives the two-letter "ue".
			MCharacterTable.Add( '\u1D6B', "ue" );


			MCharacterTable.Add( '\u1E00', "A" );
			MCharacterTable.Add( '\u1E01', "a" );
			MCharacterTable.Add( '\u1E02', "B" );
			MCharacterTable.Add( '\u1E03', "b" );
			MCharacterTable.Add( '\u1E04', "B" );
			MCharacterTable.Add( '\u1E05', "b" );
			MCharacterTable.Add( '\u1E06', "B" );
			MCharacterTable.Add( '\u1E07', "b" );
			MCharacterTable.Add( '\u1E08', "C" );
			MCharacterTable.Add( '\u1E09', "c" );
			MCharacterTable.Add( '\u1E0A', "D" );
			MCharacterTable.Add( '\u1E0B', "d" );
			MCharacterTable.Add( '\u1E0C', "D" );
			MCharacterTable.Add( '\u1E0D', "d" );
			MCharacterTable.Add( '\u1E0E', "D" );
			MCharacterTable.Add( '\u1E0F', "d" );
			MCharacterTable.Add( '\u1E10', "D" );
			MCharacterTable.Add( '\u1E11', "d" );
			MCharacterTable.Add( '\u1E12', "D" );
			MCharacterTable.Add( '\u1E13', "d" );
			MCharacterTable.Add( '\u1E14', "E" );
			MCharacterTable.Add( '\u1E15', "e" );
			MCharacterTable.Add( '\u1E16', "E" );
			MCharacterTable.Add( '\u1E17', "e" );
			MCharacterTable.Add( '\u1E18', "E" );
			MCharacterTable.Add( '\u1E19', "e" );
			MCharacterTable.Add( '\u1E1A', "E" );
			MCharacterTable.Add( '\u1E1B', "e" );
			MCharacterTable.Add( '\u1E1C', "E" );
			MCharacterTable.Add( '\u1E1D', "e" );
			MCharacterTable.Add( '\u1E1E', "F" );
			MCharacterTable.Add( '\u1E1F', "f" );
			MCharacterTable.Add( '\u1E20', "G" );
			MCharacterTable.Add( '\u1E21', "g" );
			MCharacterTable.Add( '\u1E22', "H" );
			MCharacterTable.Add( '\u1E23', "h" );
			MCharacterTable.Add( '\u1E24', "H" );
			MCharacterTable.Add( '\u1E25', "h" );
			MCharacterTable.Add( '\u1E26', "H" );
			MCharacterTable.Add( '\u1E27', "h" );
			MCharacterTable.Add( '\u1E28', "H" );
			MCharacterTable.Add( '\u1E29', "h" );
			MCharacterTable.Add( '\u1E2A', "H" );
			MCharacterTable.Add( '\u1E2B', "h" );
			MCharacterTable.Add( '\u1E2C', "I" );
			MCharacterTable.Add( '\u1E2D', "i" );
			MCharacterTable.Add( '\u1E2E', "I" );
			MCharacterTable.Add( '\u1E2F', "i" );
			MCharacterTable.Add( '\u1E30', "K" );
			MCharacterTable.Add( '\u1E31', "k" );
			MCharacterTable.Add( '\u1E32', "K" );
			MCharacterTable.Add( '\u1E33', "k" );
			MCharacterTable.Add( '\u1E34', "K" );
			MCharacterTable.Add( '\u1E35', "k" );
			MCharacterTable.Add( '\u1E36', "L" );
			MCharacterTable.Add( '\u1E37', "l" );
			MCharacterTable.Add( '\u1E38', "L" );
			MCharacterTable.Add( '\u1E39', "l" );
			MCharacterTable.Add( '\u1E3A', "L" );
			MCharacterTable.Add( '\u1E3B', "l" );
			MCharacterTable.Add( '\u1E3C', "L" );
			MCharacterTable.Add( '\u1E3D', "l" );
			MCharacterTable.Add( '\u1E3E', "M" );
			MCharacterTable.Add( '\u1E3F', "m" );
			MCharacterTable.Add( '\u1E40', "M" );
			MCharacterTable.Add( '\u1E41', "m" );
			MCharacterTable.Add( '\u1E42', "M" );
			MCharacterTable.Add( '\u1E43', "m" );
			MCharacterTable.Add( '\u1E44', "N" );
			MCharacterTable.Add( '\u1E45', "n" );
			MCharacterTable.Add( '\u1E46', "N" );
			MCharacterTable.Add( '\u1E47', "n" );
			MCharacterTable.Add( '\u1E48', "N" );
			MCharacterTable.Add( '\u1E49', "n" );
			MCharacterTable.Add( '\u1E4A', "N" );
			MCharacterTable.Add( '\u1E4B', "n" );
			MCharacterTable.Add( '\u1E4C', "O" );
			MCharacterTable.Add( '\u1E4D', "o" );
			MCharacterTable.Add( '\u1E4E', "O" );
			MCharacterTable.Add( '\u1E4F', "o" );
			MCharacterTable.Add( '\u1E50', "O" );
			MCharacterTable.Add( '\u1E51', "o" );
			MCharacterTable.Add( '\u1E52', "O" );
			MCharacterTable.Add( '\u1E53', "o" );
			MCharacterTable.Add( '\u1E54', "P" );
			MCharacterTable.Add( '\u1E55', "p" );
			MCharacterTable.Add( '\u1E56', "P" );
			MCharacterTable.Add( '\u1E57', "p" );
			MCharacterTable.Add( '\u1E58', "R" );
			MCharacterTable.Add( '\u1E59', "r" );
			MCharacterTable.Add( '\u1E5A', "R" );
			MCharacterTable.Add( '\u1E5B', "r" );
			MCharacterTable.Add( '\u1E5C', "R" );
			MCharacterTable.Add( '\u1E5D', "r" );
			MCharacterTable.Add( '\u1E5E', "R" );
			MCharacterTable.Add( '\u1E5F', "r" );
			MCharacterTable.Add( '\u1E60', "S" );
			MCharacterTable.Add( '\u1E61', "s" );
			MCharacterTable.Add( '\u1E62', "S" );
			MCharacterTable.Add( '\u1E63', "s" );
			MCharacterTable.Add( '\u1E64', "S" );
			MCharacterTable.Add( '\u1E65', "s" );
			MCharacterTable.Add( '\u1E66', "S" );
			MCharacterTable.Add( '\u1E67', "s" );
			MCharacterTable.Add( '\u1E68', "S" );
			MCharacterTable.Add( '\u1E69', "s" );
			MCharacterTable.Add( '\u1E6A', "T" );
			MCharacterTable.Add( '\u1E6B', "t" );
			MCharacterTable.Add( '\u1E6C', "T" );
			MCharacterTable.Add( '\u1E6D', "t" );
			MCharacterTable.Add( '\u1E6E', "T" );
			MCharacterTable.Add( '\u1E6F', "t" );
			MCharacterTable.Add( '\u1E70', "T" );
			MCharacterTable.Add( '\u1E71', "t" );
			MCharacterTable.Add( '\u1E72', "U" );
			MCharacterTable.Add( '\u1E73', "u" );
			MCharacterTable.Add( '\u1E74', "U" );
			MCharacterTable.Add( '\u1E75', "u" );
			MCharacterTable.Add( '\u1E76', "U" );
			MCharacterTable.Add( '\u1E77', "u" );
			MCharacterTable.Add( '\u1E78', "U" );
			MCharacterTable.Add( '\u1E79', "u" );
			MCharacterTable.Add( '\u1E7A', "U" );
			MCharacterTable.Add( '\u1E7B', "u" );
			MCharacterTable.Add( '\u1E7C', "V" );
			MCharacterTable.Add( '\u1E7D', "v" );
			MCharacterTable.Add( '\u1E7E', "V" );
			MCharacterTable.Add( '\u1E7F', "v" );
			MCharacterTable.Add( '\u1E80', "W" );
			MCharacterTable.Add( '\u1E81', "w" );
			MCharacterTable.Add( '\u1E82', "W" );
			MCharacterTable.Add( '\u1E83', "w" );
			MCharacterTable.Add( '\u1E84', "W" );
			MCharacterTable.Add( '\u1E85', "w" );
			MCharacterTable.Add( '\u1E86', "W" );
			MCharacterTable.Add( '\u1E87', "w" );
			MCharacterTable.Add( '\u1E88', "W" );
			MCharacterTable.Add( '\u1E89', "w" );
			MCharacterTable.Add( '\u1E8A', "X" );
			MCharacterTable.Add( '\u1E8B', "x" );
			MCharacterTable.Add( '\u1E8C', "X" );
			MCharacterTable.Add( '\u1E8D', "x" );
			MCharacterTable.Add( '\u1E8E', "Y" );
			MCharacterTable.Add( '\u1E8F', "y" );
			MCharacterTable.Add( '\u1E90', "Z" );
			MCharacterTable.Add( '\u1E91', "z" );
			MCharacterTable.Add( '\u1E92', "Z" );
			MCharacterTable.Add( '\u1E93', "z" );
			MCharacterTable.Add( '\u1E94', "Z" );
			MCharacterTable.Add( '\u1E95', "z" );
			MCharacterTable.Add( '\u1E96', "h" );
			MCharacterTable.Add( '\u1E97', "t" );
			MCharacterTable.Add( '\u1E98', "w" );
			MCharacterTable.Add( '\u1E99', "y" );
			MCharacterTable.Add( '\u1E9A', "a" );
			MCharacterTable.Add( '\u1E9B', "s" );
			MCharacterTable.Add( '\u1EA0', "A" );
			MCharacterTable.Add( '\u1EA1', "a" );
			MCharacterTable.Add( '\u1EA2', "A" );
			MCharacterTable.Add( '\u1EA3', "a" );
			MCharacterTable.Add( '\u1EA4', "A" );
			MCharacterTable.Add( '\u1EA5', "a" );
			MCharacterTable.Add( '\u1EA6', "A" );
			MCharacterTable.Add( '\u1EA7', "a" );
			MCharacterTable.Add( '\u1EA8', "A" );
			MCharacterTable.Add( '\u1EA9', "a" );
			MCharacterTable.Add( '\u1EAA', "A" );
			MCharacterTable.Add( '\u1EAB', "a" );
			MCharacterTable.Add( '\u1EAC', "A" );
			MCharacterTable.Add( '\u1EAD', "a" );
			MCharacterTable.Add( '\u1EAE', "A" );
			MCharacterTable.Add( '\u1EAF', "a" );

			MCharacterTable.Add( '\u1EB0', "A" );
			MCharacterTable.Add( '\u1EB1', "a" );
			MCharacterTable.Add( '\u1EB2', "A" );
			MCharacterTable.Add( '\u1EB3', "a" );
			MCharacterTable.Add( '\u1EB4', "A" );
			MCharacterTable.Add( '\u1EB5', "a" );
			MCharacterTable.Add( '\u1EB6', "A" );
			MCharacterTable.Add( '\u1EB7', "a" );
			MCharacterTable.Add( '\u1EB8', "E" );
			MCharacterTable.Add( '\u1EB9', "e" );
			MCharacterTable.Add( '\u1EBA', "E" );
			MCharacterTable.Add( '\u1EBB', "e" );
			MCharacterTable.Add( '\u1EBC', "E" );
			MCharacterTable.Add( '\u1EBD', "e" );
			MCharacterTable.Add( '\u1EBE', "E" );
			MCharacterTable.Add( '\u1EBF', "e" );
			MCharacterTable.Add( '\u1EC0', "E" );
			MCharacterTable.Add( '\u1EC1', "e" );
			MCharacterTable.Add( '\u1EC2', "E" );
			MCharacterTable.Add( '\u1EC3', "e" );
			MCharacterTable.Add( '\u1EC4', "E" );
			MCharacterTable.Add( '\u1EC5', "e" );
			MCharacterTable.Add( '\u1EC6', "E" );
			MCharacterTable.Add( '\u1EC7', "e" );
			MCharacterTable.Add( '\u1EC8', "I" );
			MCharacterTable.Add( '\u1EC9', "i" );
			MCharacterTable.Add( '\u1ECA', "I" );
			MCharacterTable.Add( '\u1ECB', "i" );
			MCharacterTable.Add( '\u1ECC', "O" );
			MCharacterTable.Add( '\u1ECD', "o" );
			MCharacterTable.Add( '\u1ECE', "O" );
			MCharacterTable.Add( '\u1ECF', "o" );
			MCharacterTable.Add( '\u1ED0', "O" );
			MCharacterTable.Add( '\u1ED1', "o" );
			MCharacterTable.Add( '\u1ED2', "O" );
			MCharacterTable.Add( '\u1ED3', "o" );
			MCharacterTable.Add( '\u1ED4', "O" );
			MCharacterTable.Add( '\u1ED5', "o" );
			MCharacterTable.Add( '\u1ED6', "O" );
			MCharacterTable.Add( '\u1ED7', "o" );
			MCharacterTable.Add( '\u1ED8', "O" );
			MCharacterTable.Add( '\u1ED9', "o" );
			MCharacterTable.Add( '\u1EDA', "O" );
			MCharacterTable.Add( '\u1EDB', "o" );

			MCharacterTable.Add( '\u1EDC', "O" );
			MCharacterTable.Add( '\u1EDD', "o" );
			MCharacterTable.Add( '\u1EDE', "O" );
			MCharacterTable.Add( '\u1EDF', "o" );
			MCharacterTable.Add( '\u1EE0', "O" );
			MCharacterTable.Add( '\u1EE1', "o" );
			MCharacterTable.Add( '\u1EE2', "O" );
			MCharacterTable.Add( '\u1EE3', "o" );
			MCharacterTable.Add( '\u1EE4', "U" );
			MCharacterTable.Add( '\u1EE5', "u" );
			MCharacterTable.Add( '\u1EE6', "U" );
			MCharacterTable.Add( '\u1EE7', "u" );
			MCharacterTable.Add( '\u1EE8', "U" );
			MCharacterTable.Add( '\u1EE9', "u" );
			MCharacterTable.Add( '\u1EEA', "U" );
			MCharacterTable.Add( '\u1EEB', "u" );
			MCharacterTable.Add( '\u1EEC', "U" );
			MCharacterTable.Add( '\u1EED', "u" );
			MCharacterTable.Add( '\u1EEE', "U" );
			MCharacterTable.Add( '\u1EEF', "u" );
			MCharacterTable.Add( '\u1EF0', "U" );
			MCharacterTable.Add( '\u1EF1', "u" );
			MCharacterTable.Add( '\u1EF2', "Y" );
			MCharacterTable.Add( '\u1EF3', "y" );
			MCharacterTable.Add( '\u1EF4', "Y" );
			MCharacterTable.Add( '\u1EF5', "y" );
			MCharacterTable.Add( '\u1EF6', "Y" );
			MCharacterTable.Add( '\u1EF7', "y" );
			MCharacterTable.Add( '\u1EF8', "Y" );
			MCharacterTable.Add( '\u1EF9', "y" );

			// Two Superscripts and Subscripts letters map to plain small "i" and "n"; every other
			// code point in that block passes through unchanged.
			MCharacterTable.Add( '\u2071', "i" );
			MCharacterTable.Add( '\u207F', "n" );

			MCharacterTable.Add( '\u212A', "K" );
			MCharacterTable.Add( '\u212B', "A" );

			MCharacterTable.Add( '\u212C', "B" );
			MCharacterTable.Add( '\u212D', "C" );
			MCharacterTable.Add( '\u212F', "e" );
			MCharacterTable.Add( '\u2130', "E" );
			MCharacterTable.Add( '\u2131', "F" );
			MCharacterTable.Add( '\u2132', "F" );
			MCharacterTable.Add( '\u2133', "M" );
			// These two keys map to the digit "0", not to a letter.
			MCharacterTable.Add( '\u2134', "0" );
			MCharacterTable.Add( '\u213A', "0" );
			MCharacterTable.Add( '\u2141', "G" );
			MCharacterTable.Add( '\u2142', "L" );
			MCharacterTable.Add( '\u2143', "L" );
			MCharacterTable.Add( '\u2144', "Y" );
			// Four consecutive keys map to "D", "d", "e", "i", and the next entry gives "j".
			MCharacterTable.Add( '\u2145', "D" );
			MCharacterTable.Add( '\u2146', "d" );
			MCharacterTable.Add( '\u2147', "e" );
			MCharacterTable.Add( '\u2148', "i" );
			MCharacterTable.Add( '\u2149', "j" );


			MCharacterTable.Add( '\uFB00', "ff" );
			MCharacterTable.Add( '\uFB01', "fi" );
			MCharacterTable.Add( '\uFB02', "fl" );
			MCharacterTable.Add( '\uFB03', "ffi" );
			MCharacterTable.Add( '\uFB04', "ffl" );
			// Two different keys give the same "st".
			MCharacterTable.Add( '\uFB05', "st" );
			MCharacterTable.Add( '\uFB06', "st" );


			MCharacterTable.Add( '\uFF21', "A" );
			MCharacterTable.Add( '\uFF22', "B" );
			MCharacterTable.Add( '\uFF23', "C" );
			MCharacterTable.Add( '\uFF24', "D" );
			MCharacterTable.Add( '\uFF25', "E" );
			MCharacterTable.Add( '\uFF26', "F" );
			MCharacterTable.Add( '\uFF27', "G" );
			MCharacterTable.Add( '\uFF28', "H" );
			MCharacterTable.Add( '\uFF29', "I" );
			MCharacterTable.Add( '\uFF2A', "J" );
			MCharacterTable.Add( '\uFF2B', "K" );
			MCharacterTable.Add( '\uFF2C', "L" );
			MCharacterTable.Add( '\uFF2D', "M" );
			MCharacterTable.Add( '\uFF2E', "N" );
			MCharacterTable.Add( '\uFF2F', "O" );

			MCharacterTable.Add( '\uFF30', "P" );
			MCharacterTable.Add( '\uFF31', "Q" );
			MCharacterTable.Add( '\uFF32', "R" );
			MCharacterTable.Add( '\uFF33', "S" );
			MCharacterTable.Add( '\uFF34', "T" );
			MCharacterTable.Add( '\uFF35', "U" );
			MCharacterTable.Add( '\uFF36', "V" );
			MCharacterTable.Add( '\uFF37', "W" );
			MCharacterTable.Add( '\uFF38', "X" );
			MCharacterTable.Add( '\uFF39', "Y" );
			MCharacterTable.Add( '\uFF3A', "Z" );

			// Fullwidth small letters map to Basic Latin small letters, in the same order.
			MCharacterTable.Add( '\uFF41', "a" );
			MCharacterTable.Add( '\uFF42', "b" );
			MCharacterTable.Add( '\uFF43', "c" );
			MCharacterTable.Add( '\uFF44', "d" );
			MCharacterTable.Add( '\uFF45', "e" );
			MCharacterTable.Add( '\uFF46', "f" );
			MCharacterTable.Add( '\uFF47', "g" );
			MCharacterTable.Add( '\uFF48', "h" );
			MCharacterTable.Add( '\uFF49', "i" );
			MCharacterTable.Add( '\uFF4A', "j" );
			MCharacterTable.Add( '\uFF4B', "k" );
			MCharacterTable.Add( '\uFF4C', "l" );
			MCharacterTable.Add( '\uFF4D', "m" );
			MCharacterTable.Add( '\uFF4E', "n" );
			MCharacterTable.Add( '\uFF4F', "o" );

			MCharacterTable.Add( '\uFF50', "p" );
			MCharacterTable.Add( '\uFF51', "q" );
			MCharacterTable.Add( '\uFF52', "r" );
			MCharacterTable.Add( '\uFF53', "s" );
			MCharacterTable.Add( '\uFF54', "t" );
			MCharacterTable.Add( '\uFF55', "u" );
			MCharacterTable.Add( '\uFF56', "v" );
			MCharacterTable.Add( '\uFF57', "w" );
			MCharacterTable.Add( '\uFF58', "x" );
			MCharacterTable.Add( '\uFF59', "y" );
			MCharacterTable.Add( '\uFF5A', "z" );


		} // end InitializeCharacterTable()


		#endregion


	} // end class SpecialCharConversion


} // end namespace ZALNERO.Common.CommonTools.TextTools

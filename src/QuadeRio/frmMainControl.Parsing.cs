/*
 * Turns a zone identifier into a TimeZoneInfo through a fixed lookup table, reads key-value text
 * files into Aspose.Email MapiTask objects or into a number and a folder path, counts recurrence
 * occurrences, and picks label strings by layout. The two file readers share one extraction
 * pattern: the whole UTF-8 text is split on a key, the piece after the key is split on one
 * separator, and the piece after that separator is cut at a second separator, keeping what comes
 * before it. Both readers start with the value under the same key. ReadFolderAndVersion converts
 * that value to an integer. ParseTaskFile compares it against two strings to choose a layout: one
 * only fills its ref arguments and returns 8, the other builds a task, appends it to parsedTasks
 * and returns 15. Failures inside the readers are swallowed, so callers see 0 or untouched ref
 * arguments rather than exceptions, while LoadFieldLabels reads the layoutIndex field and writes
 * only through its ref arguments.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Windows.Forms;
using Aspose.Email.Mapi;
using App.Strings;

namespace QuadeRio
{
    public partial class frmMainControl : Form
    {
        /// <summary>
        /// Maps an identifier through a table of paired string-table entries, then asks the system
        /// for the TimeZoneInfo with the mapped id. The table has 122 pairs and is rebuilt on every
        /// call. Several keys share one target; for instance, LoadText634 and LoadText636 both map
        /// to LoadText635. Null comes back when the key is not in the table or when the system
        /// lookup fails with one of the two caught exceptions. Keys are compared with the
        /// dictionary's default comparer, so they must match exactly, case included. A null
        /// argument makes TryGetValue throw ArgumentNullException, which is not caught here.
        /// </summary>
        public static TimeZoneInfo OlsonTimeZoneToTimeZoneInfo(string olsonTimeZoneId)
        {
            // Dictionary.Add throws ArgumentException on a repeated key, so every key string in
            // this table must be distinct or the method fails before any lookup; values may repeat
            // freely.
            Dictionary<string, string> dictionary = new Dictionary<string, string>();
            dictionary.Add(StringTable.LoadText628(), StringTable.LoadText629());
            dictionary.Add(StringTable.LoadText630(), StringTable.LoadText631());
            dictionary.Add(StringTable.LoadText632(), StringTable.LoadText633());
            dictionary.Add(StringTable.LoadText634(), StringTable.LoadText635());
            // A second key pointing at the same target as the line above; because the mapping is
            // many-to-one, a system zone id cannot be turned back into a single key.
            dictionary.Add(StringTable.LoadText636(), StringTable.LoadText635());
            dictionary.Add(StringTable.LoadText637(), StringTable.LoadText629());
            dictionary.Add(StringTable.LoadText638(), StringTable.LoadText639());
            dictionary.Add(StringTable.LoadText640(), StringTable.LoadText641());
            dictionary.Add(StringTable.LoadText642(), StringTable.LoadText643());
            dictionary.Add(StringTable.LoadText644(), StringTable.LoadText645());
            dictionary.Add(StringTable.LoadText646(), StringTable.LoadText647());
            dictionary.Add(StringTable.LoadText648(), StringTable.LoadText649());
            dictionary.Add(StringTable.LoadText650(), StringTable.LoadText651());
            dictionary.Add(StringTable.LoadText652(), StringTable.LoadText653());
            dictionary.Add(StringTable.LoadText654(), StringTable.LoadText647());
            dictionary.Add(StringTable.LoadText655(), StringTable.LoadText656());
            dictionary.Add(StringTable.LoadText657(), StringTable.LoadText658());
            dictionary.Add(StringTable.LoadText659(), StringTable.LoadText660());
            dictionary.Add(StringTable.LoadText661(), StringTable.LoadText662());
            dictionary.Add(StringTable.LoadText663(), StringTable.LoadText664());
            dictionary.Add(StringTable.LoadText665(), StringTable.LoadText666());
            dictionary.Add(StringTable.LoadText667(), StringTable.LoadText658());
            dictionary.Add(StringTable.LoadText668(), StringTable.LoadText669());
            dictionary.Add(StringTable.LoadText670(), StringTable.LoadText671());
            dictionary.Add(StringTable.LoadText672(), StringTable.LoadText673());
            dictionary.Add(StringTable.LoadText674(), StringTable.LoadText675());
            dictionary.Add(StringTable.LoadText676(), StringTable.LoadText675());
            dictionary.Add(StringTable.LoadText677(), StringTable.LoadText678());
            dictionary.Add(StringTable.LoadText679(), StringTable.LoadText680());
            dictionary.Add(StringTable.LoadText681(), StringTable.LoadText682());
            dictionary.Add(StringTable.LoadText683(), StringTable.LoadText684());
            dictionary.Add(StringTable.LoadText685(), StringTable.LoadText686());
            dictionary.Add(StringTable.LoadText687(), StringTable.LoadText688());
            dictionary.Add(StringTable.LoadText689(), StringTable.LoadText690());
            dictionary.Add(StringTable.LoadText691(), StringTable.LoadText692());
            dictionary.Add(StringTable.LoadText693(), StringTable.LoadText694());
            dictionary.Add(StringTable.LoadText695(), StringTable.LoadText696());
            dictionary.Add(StringTable.LoadText697(), StringTable.LoadText698());
            dictionary.Add(StringTable.LoadText699(), StringTable.LoadText700());
            dictionary.Add(StringTable.LoadText701(), StringTable.LoadText680());
            dictionary.Add(StringTable.LoadText702(), StringTable.LoadText703());
            dictionary.Add(StringTable.LoadText704(), StringTable.LoadText688());
            dictionary.Add(StringTable.LoadText705(), StringTable.LoadText706());
            dictionary.Add(StringTable.LoadText707(), StringTable.LoadText708());
            dictionary.Add(StringTable.LoadText709(), StringTable.LoadText710());
            dictionary.Add(StringTable.LoadText711(), StringTable.LoadText712());
            dictionary.Add(StringTable.LoadText713(), StringTable.LoadText714());
            dictionary.Add(StringTable.LoadText715(), StringTable.LoadText716());
            dictionary.Add(StringTable.LoadText717(), StringTable.LoadText718());
            dictionary.Add(StringTable.LoadText719(), StringTable.LoadText720());
            dictionary.Add(StringTable.LoadText721(), StringTable.LoadText722());
            dictionary.Add(StringTable.LoadText723(), StringTable.LoadText724());
            dictionary.Add(StringTable.LoadText725(), StringTable.LoadText726());
            dictionary.Add(StringTable.LoadText727(), StringTable.LoadText728());
            dictionary.Add(StringTable.LoadText729(), StringTable.LoadText730());
            dictionary.Add(StringTable.LoadText731(), StringTable.LoadText732());
            dictionary.Add(StringTable.LoadText733(), StringTable.LoadText734());
            dictionary.Add(StringTable.LoadText735(), StringTable.LoadText736());
            dictionary.Add(StringTable.LoadText737(), StringTable.LoadText738());
            dictionary.Add(StringTable.LoadText739(), StringTable.LoadText718());
            dictionary.Add(StringTable.LoadText740(), StringTable.LoadText741());
            dictionary.Add(StringTable.LoadText742(), StringTable.LoadText743());
            dictionary.Add(StringTable.LoadText744(), StringTable.LoadText745());
            dictionary.Add(StringTable.LoadText746(), StringTable.LoadText747());
            dictionary.Add(StringTable.LoadText748(), StringTable.LoadText726());
            dictionary.Add(StringTable.LoadText749(), StringTable.LoadText750());
            dictionary.Add(StringTable.LoadText751(), StringTable.LoadText752());
            dictionary.Add(StringTable.LoadText753(), StringTable.LoadText754());
            dictionary.Add(StringTable.LoadText755(), StringTable.LoadText745());
            dictionary.Add(StringTable.LoadText756(), StringTable.LoadText757());
            dictionary.Add(StringTable.LoadText758(), StringTable.LoadText759());
            dictionary.Add(StringTable.LoadText760(), StringTable.LoadText743());
            dictionary.Add(StringTable.LoadText761(), StringTable.LoadText762());
            dictionary.Add(StringTable.LoadText763(), StringTable.LoadText752());
            dictionary.Add(StringTable.LoadText764(), StringTable.LoadText765());
            dictionary.Add(StringTable.LoadText766(), StringTable.LoadText767());
            dictionary.Add(StringTable.LoadText768(), StringTable.LoadText769());
            dictionary.Add(StringTable.LoadText770(), StringTable.LoadText771());
            dictionary.Add(StringTable.LoadText772(), StringTable.LoadText773());
            dictionary.Add(StringTable.LoadText774(), StringTable.LoadText775());
            dictionary.Add(StringTable.LoadText776(), StringTable.LoadText777());
            dictionary.Add(StringTable.LoadText778(), StringTable.LoadText779());
            dictionary.Add(StringTable.LoadText780(), StringTable.LoadText781());
            dictionary.Add(StringTable.LoadText782(), StringTable.LoadText783());
            dictionary.Add(StringTable.LoadText784(), StringTable.LoadText639());
            dictionary.Add(StringTable.LoadText785(), StringTable.LoadText786());
            dictionary.Add(StringTable.LoadText787(), StringTable.LoadText788());
            dictionary.Add(StringTable.LoadText789(), StringTable.LoadText790());
            dictionary.Add(StringTable.LoadText791(), StringTable.LoadText792());
            dictionary.Add(StringTable.LoadText793(), StringTable.LoadText794());
            dictionary.Add(StringTable.LoadText795(), StringTable.LoadText796());
            dictionary.Add(StringTable.LoadText797(), StringTable.LoadText557());
            dictionary.Add(StringTable.LoadText798(), StringTable.LoadText799());
            dictionary.Add(StringTable.LoadText800(), StringTable.LoadText801());
            dictionary.Add(StringTable.LoadText802(), StringTable.LoadText688());
            dictionary.Add(StringTable.LoadText803(), StringTable.LoadText804());
            dictionary.Add(StringTable.LoadText805(), StringTable.LoadText806());
            dictionary.Add(StringTable.LoadText807(), StringTable.LoadText808());
            dictionary.Add(StringTable.LoadText809(), StringTable.LoadText810());
            dictionary.Add(StringTable.LoadText811(), StringTable.LoadText806());
            dictionary.Add(StringTable.LoadText812(), StringTable.LoadText813());
            dictionary.Add(StringTable.LoadText814(), StringTable.LoadText810());
            dictionary.Add(StringTable.LoadText815(), StringTable.LoadText816());
            dictionary.Add(StringTable.LoadText817(), StringTable.LoadText818());
            dictionary.Add(StringTable.LoadText819(), StringTable.LoadText808());
            dictionary.Add(StringTable.LoadText820(), StringTable.LoadText818());
            dictionary.Add(StringTable.LoadText821(), StringTable.LoadText816());
            dictionary.Add(StringTable.LoadText822(), StringTable.LoadText823());
            dictionary.Add(StringTable.LoadText824(), StringTable.LoadText825());
            dictionary.Add(StringTable.LoadText826(), StringTable.LoadText813());
            dictionary.Add(StringTable.LoadText827(), StringTable.LoadText828());
            dictionary.Add(StringTable.LoadText829(), StringTable.LoadText828());
            dictionary.Add(StringTable.LoadText830(), StringTable.LoadText831());
            dictionary.Add(StringTable.LoadText832(), StringTable.LoadText833());
            dictionary.Add(StringTable.LoadText834(), StringTable.LoadText703());
            dictionary.Add(StringTable.LoadText835(), StringTable.LoadText836());
            dictionary.Add(StringTable.LoadText837(), StringTable.LoadText838());
            dictionary.Add(StringTable.LoadText839(), StringTable.LoadText840());
            dictionary.Add(StringTable.LoadText841(), StringTable.LoadText842());
            dictionary.Add(StringTable.LoadText843(), StringTable.LoadText799());
            dictionary.Add(StringTable.LoadText844(), StringTable.LoadText840());
            // The final pair comes from CachedString getters rather than LoadText ones; both
            // return plain strings and are added in the same way.
            dictionary.Add(StringTable.CachedString845(), StringTable.CachedString846());
            string timeZoneId = null;
            TimeZoneInfo result = null;
            // On a miss timeZoneId stays null and the system lookup is skipped, so an unknown
            // identifier only costs the building of the table.
            if (dictionary.TryGetValue(olsonTimeZoneId, out timeZoneId))
            {
                // Only the not-found and invalid-data exceptions are caught, leaving result null;
                // any other exception from FindSystemTimeZoneById still reaches the caller.
                try
                {
                    result = TimeZoneInfo.FindSystemTimeZoneById(timeZoneId);
                }
                catch (TimeZoneNotFoundException)
                {
                }
                catch (InvalidTimeZoneException)
                {
                }
            }
            // Null means either no table entry or no usable system zone, and callers cannot tell
            // which of the two happened.
            return result;
        }

        /// <summary>
        /// Reads a text file and, depending on the value under its first key, either copies three
        /// values into subject, start and end (return 8) or builds a MapiTask from many fields and
        /// appends it to parsedTasks (return 15). Every other outcome returns 0. That includes a
        /// missing file, an unknown first value, a missing separator or any exception. Writes go
        /// straight through the ref arguments, so values stored before a failure stay visible to
        /// the caller even when 0 is returned.
        /// </summary>
        private int ParseTaskFile(string path, ref string subject, ref string start, ref string end)
        {
            try
            {
                // A missing file skips all work and falls through to return 0, leaving the ref
                // arguments as the caller passed them.
                if (File.Exists(path))
                {
                    byte[] bytes = File.ReadAllBytes(path);
                    // The whole file is decoded as UTF-8 in memory; Encoding.GetString does not
                    // strip a byte-order mark, so one present in the file stays as the first
                    // character of the text.
                    string @string = Encoding.UTF8.GetString(bytes);
                    // Keys and separators are used as regular-expression patterns by Regex.Split.
                    // With key K, first separator A and second separator B, the text xKpAvalueBq
                    // splits into x and pAvalueBq, then into p and valueBq, then into value and q,
                    // so value is the extracted field.
                    string[] array = global::System.Text.RegularExpressions.Regex.Split(@string, StringTable.CachedString847());
                    // Regex.Split always returns at least one element, so this test always passes;
                    // when the key is absent the single element makes array[1] throw, and the
                    // outer catch turns that into a return of 0.
                    if (array.Length != 0)
                    {
                        // Takes the piece after the key and cuts it at the first separator; the
                        // wanted value then starts element 1.
                        array = global::System.Text.RegularExpressions.Regex.Split(array[1], StringTable.LoadText582());
                        // Here the length really is checked, so a missing first separator simply
                        // ends the method with 0 through the final return.
                        if (array.Length > 1)
                        {
                            // Cuts element 1 at the second separator and keeps what came before
                            // it; that text is what the layout comparisons below look at.
                            array = global::System.Text.RegularExpressions.Regex.Split(array[1], StringTable.LoadText403());
                            if (array.Length != 0)
                            {
                                // The first value picks the file layout; a value matching neither
                                // comparison falls through to return 0 without touching the ref
                                // arguments.
                                if (array[0] == StringTable.CachedString848())
                                {
                                    string arg = string.Empty;
                                    // Reads three values with the same split pattern, one key per
                                    // pass: pass 0 fills subject, pass 1 start and pass 2 end. If
                                    // a later pass throws, the earlier values have already reached
                                    // the caller, even though the method returns 0.
                                    for (int i = 0; i < 3; i++)
                                    {
                                        if (i == 0)
                                        {
                                            arg = StringTable.CachedString849();
                                        }
                                        else if (i == 1)
                                        {
                                            arg = StringTable.CachedString850();
                                        }
                                        else if (i == 2)
                                        {
                                            arg = StringTable.CachedString851();
                                        }
                                        // Each pass splits the whole original text again rather
                                        // than the previous result, so the three keys may appear
                                        // in any order in the file.
                                        array = global::System.Text.RegularExpressions.Regex.Split(@string, arg);
                                        if (array.Length != 0)
                                        {
                                            array = global::System.Text.RegularExpressions.Regex.Split(array[1], StringTable.LoadText582());
                                            if (array.Length > 1)
                                            {
                                                array = global::System.Text.RegularExpressions.Regex.Split(array[1], StringTable.LoadText403());
                                                if (array.Length != 0)
                                                {
                                                    string text = array[0];
                                                    // Strips one pair of surrounding double quotes, so
                                                    // "Review" becomes Review. An empty value throws at
                                                    // text[0]. A value made of a single quote character
                                                    // passes the test, shrinks to empty and then throws
                                                    // in the second Remove. Both cases end in the outer
                                                    // catch with 0.
                                                    if (text[0] == '"' && text[text.Length - 1] == '"')
                                                    {
                                                        text = text.Remove(0, 1);
                                                        text = text.Remove(text.Length - 1, 1);
                                                    }
                                                    if (i == 0)
                                                    {
                                                        subject = text;
                                                    }
                                                    else if (i == 1)
                                                    {
                                                        start = text;
                                                    }
                                                    else if (i == 2)
                                                    {
                                                        end = text;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    // This layout returns right after the three values, without
                                    // creating a task or converting dates; start and end come back
                                    // as raw text.
                                    return 8;
                                }
                                if (array[0] == StringTable.CachedString852())
                                {
                                    string arg2 = string.Empty;
                                    string text2 = string.Empty;
                                    // Two passes with the same extraction. Pass 0 uses the key the
                                    // first layout reads for subject. Pass 1 uses a key whose
                                    // value is kept in text2 and later read as seconds since the
                                    // Unix epoch.
                                    for (int j = 0; j < 2; j++)
                                    {
                                        if (j == 0)
                                        {
                                            arg2 = StringTable.CachedString849();
                                        }
                                        else if (j == 1)
                                        {
                                            arg2 = StringTable.CachedString853();
                                        }
                                        // An absent key throws at array[1] and ends the method
                                        // with 0, possibly after subject has already been written.
                                        array = global::System.Text.RegularExpressions.Regex.Split(@string, arg2);
                                        if (array.Length != 0)
                                        {
                                            array = global::System.Text.RegularExpressions.Regex.Split(array[1], StringTable.LoadText582());
                                            if (array.Length > 1)
                                            {
                                                array = global::System.Text.RegularExpressions.Regex.Split(array[1], StringTable.LoadText403());
                                                if (array.Length != 0)
                                                {
                                                    string text3 = array[0];
                                                    if (text3[0] == '"' && text3[text3.Length - 1] == '"')
                                                    {
                                                        text3 = text3.Remove(0, 1);
                                                        text3 = text3.Remove(text3.Length - 1, 1);
                                                    }
                                                    if (j == 0)
                                                    {
                                                        subject = text3;
                                                    }
                                                    else if (j == 1)
                                                    {
                                                        text2 = text3;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    // start is overwritten with the 8 characters that begin 16
                                    // characters after where the key is found; a match at index
                                    // 100 gives Substring(116, 8). Too few remaining characters
                                    // make Substring throw, ending in the outer catch with 0. When
                                    // the key is absent start keeps the caller's value, which the
                                    // token scan below may replace only if it is empty.
                                    int num = @string.IndexOf(StringTable.CachedString854(), 0);
                                    if (num != -1)
                                    {
                                        start = @string.Substring(num + 16, 8);
                                    }
                                    // Same fixed-offset read for end, with the same rules for an
                                    // absent key or a short text.
                                    num = @string.IndexOf(StringTable.CachedString855(), 0);
                                    if (num != -1)
                                    {
                                        end = @string.Substring(num + 16, 8);
                                    }
                                    // Splits the whole text on another key and then on the first
                                    // separator into a token list. In that list, a token starting
                                    // with a field key carries a number after the key, and the
                                    // field value is read from the following token.
                                    array = global::System.Text.RegularExpressions.Regex.Split(@string, StringTable.CachedString856());
                                    // Split never returns an empty array, so this branch is always
                                    // taken; a missing key instead makes array[1] throw, and the
                                    // method returns 0.
                                    if (array.Length != 0)
                                    {
                                        // flag through flag8 record which fields have been filled;
                                        // once one is set, later tokens with the same key are
                                        // ignored, so the first successful match for a field wins.
                                        bool flag = false;
                                        bool flag2 = false;
                                        bool flag3 = false;
                                        bool flag4 = false;
                                        bool flag5 = false;
                                        bool flag6 = false;
                                        bool flag7 = false;
                                        bool flag8 = false;
                                        // Every field defaults to empty so the Length checks after
                                        // the scan can tell a field that was never found from one
                                        // that was.
                                        string text4 = string.Empty;
                                        string text5 = string.Empty;
                                        string startText = string.Empty;
                                        string endText = string.Empty;
                                        string text8 = string.Empty;
                                        string text9 = string.Empty;
                                        string text10 = string.Empty;
                                        string text11 = string.Empty;
                                        string percentText = string.Empty;
                                        array = global::System.Text.RegularExpressions.Regex.Split(array[1], StringTable.LoadText582());
                                        // Scanning starts at index 1 because index 0 holds
                                        // whatever came before the first separator. Each token is
                                        // handled in its own try. A token that is too short, or a
                                        // last token whose code reads array[k + 1] or array[k +
                                        // 2], is skipped without stopping the scan.
                                        for (int k = 1; k < array.Length; k++)
                                        {
                                            try
                                            {
                                                bool flag9 = false;
                                                bool flag10 = false;
                                                bool flag11 = false;
                                                int num2;
                                                // flag9, flag10 and flag11 record whether the
                                                // character at index 1, 2 or 6 of the token parses
                                                // as a digit, and they gate which keys may match
                                                // below. A token shorter than two characters throws
                                                // here, outside the inner try blocks, so the whole
                                                // token is skipped.
                                                if (int.TryParse(array[k].Substring(1, 1).Trim(), out num2))
                                                {
                                                    flag9 = true;
                                                }
                                                try
                                                {
                                                    // Any exception in this or the next check only
                                                    // leaves the corresponding flag false; the scan
                                                    // carries on with the key tests.
                                                    if (array[k].Length >= 2 && int.TryParse(array[k].Substring(2, 1).Trim(), out num2))
                                                    {
                                                        flag10 = true;
                                                    }
                                                }
                                                catch
                                                {
                                                }
                                                try
                                                {
                                                    if (array[k].Length >= 6 && int.TryParse(array[k].Substring(6, 1).Trim(), out num2))
                                                    {
                                                        flag11 = true;
                                                    }
                                                }
                                                catch
                                                {
                                                }
                                                // The body test is a separate if, outside the chain
                                                // below, so one token can fill the body and also
                                                // match a later key. The token must start with
                                                // CachedString857 but not with CachedString858;
                                                // IndexOf(…, 0) == 0 is a culture-sensitive
                                                // starts-with test. After the key is replaced by
                                                // LoadText419's text, the rest is parsed as a count
                                                // of characters to take from the next token. A count
                                                // of 5 with next token Hello world gives Hello. A
                                                // count not below that token's length takes nothing
                                                // and leaves flag unset for a later token.
                                                if (array[k].IndexOf(StringTable.CachedString857(), 0) == 0 && array[k].IndexOf(StringTable.CachedString858(), 0) != 0 && !flag)
                                                {
                                                    string s = array[k].Replace(StringTable.CachedString857(), StringTable.LoadText419());
                                                    int num3 = 0;
                                                    int.TryParse(s, out num3);
                                                    if (num3 < array[k + 1].Length)
                                                    {
                                                        text4 = array[k + 1].Substring(0, num3);
                                                        flag = true;
                                                    }
                                                    // Unescapes the body: occurrences of LoadText578
                                                    // become Environment.NewLine and occurrences of
                                                    // CachedString859 become a double quote. This runs
                                                    // even when nothing was taken, which has no effect
                                                    // on an empty string.
                                                    text4 = text4.Replace(StringTable.LoadText578(), Environment.NewLine);
                                                    string oldValue = StringTable.CachedString859();
                                                    char c = '"';
                                                    text4 = text4.Replace(oldValue, c.ToString());
                                                }
                                                // This branch and the else-if branches after it form
                                                // one chain, so a token matches at most one of them.
                                                // The percent field has no digit gate, and its text
                                                // is converted to a number only after the scan.
                                                if (array[k].IndexOf(StringTable.CachedString860(), 0) == 0 && !flag8)
                                                {
                                                    string s2 = array[k].Replace(StringTable.CachedString860(), StringTable.LoadText419());
                                                    int num4 = 0;
                                                    int.TryParse(s2, out num4);
                                                    if (num4 < array[k + 1].Length)
                                                    {
                                                        percentText = array[k + 1].Substring(0, num4);
                                                        flag8 = true;
                                                    }
                                                }
                                                else if (array[k].IndexOf(StringTable.CachedString861(), 0) == 0 & flag9 && !flag2)
                                                {
                                                    string s2 = array[k].Replace(StringTable.CachedString861(), StringTable.LoadText419());
                                                    int num4 = 0;
                                                    int.TryParse(s2, out num4);
                                                    if (num4 < array[k + 1].Length)
                                                    {
                                                        // text5 is a fallback subject, used only when the
                                                        // earlier key pass left subject empty; this branch
                                                        // also needs a digit at index 1 of the token.
                                                        text5 = array[k + 1].Substring(0, num4);
                                                        flag2 = true;
                                                    }
                                                }
                                                else if (array[k].IndexOf(StringTable.CachedString862(), 0) == 0 & flag10 && !flag3)
                                                {
                                                    // Unlike the length-counted fields, start always
                                                    // takes exactly 8 characters, and the count only
                                                    // decides where they come from. If the count is
                                                    // below the next token's length, they come from that
                                                    // token; otherwise they come from the token after
                                                    // it. A source shorter than 8 characters throws and
                                                    // the token is skipped.
                                                    string s3 = array[k].Replace(StringTable.CachedString862(), StringTable.LoadText419());
                                                    int num5 = 0;
                                                    int.TryParse(s3, out num5);
                                                    if (num5 < array[k + 1].Length)
                                                    {
                                                        startText = array[k + 1].Substring(0, 8);
                                                        flag3 = true;
                                                    }
                                                    else
                                                    {
                                                        _ = array[k + 1];
                                                        startText = array[k + 2].Substring(0, 8);
                                                        flag3 = true;
                                                    }
                                                }
                                                else if (array[k].IndexOf(StringTable.CachedString863(), 0) == 0 & flag10 && !flag4)
                                                {
                                                    // Same rule for end: 8 characters from the next
                                                    // token or, when the count reaches its length, from
                                                    // the one after it.
                                                    string s4 = array[k].Replace(StringTable.CachedString863(), StringTable.LoadText419());
                                                    int num6 = 0;
                                                    int.TryParse(s4, out num6);
                                                    if (num6 < array[k + 1].Length)
                                                    {
                                                        endText = array[k + 1].Substring(0, 8);
                                                        flag4 = true;
                                                    }
                                                    else
                                                    {
                                                        _ = array[k + 1];
                                                        endText = array[k + 2].Substring(0, 8);
                                                        flag4 = true;
                                                    }
                                                }
                                                else if (array[k].IndexOf(StringTable.CachedString864(), 0) == 0 & flag10 && !flag7)
                                                {
                                                    // Builds the reminder text from two slices of the
                                                    // value token: 8 characters from index 0 and 4
                                                    // characters from index 9. The second slice is
                                                    // extended by CachedString865, and the two are
                                                    // joined with CachedString866. For a token
                                                    // 12345678x9012 the slices are 12345678 and 9012. As
                                                    // with start, the count only chooses between the
                                                    // next token and the one after it.
                                                    string s5 = array[k].Replace(StringTable.CachedString864(), StringTable.LoadText419());
                                                    int num7 = 0;
                                                    int.TryParse(s5, out num7);
                                                    if (num7 < array[k + 1].Length)
                                                    {
                                                        text8 = array[k + 1].Substring(0, 8);
                                                        text9 = array[k + 1].Substring(9, 4);
                                                        text9 += StringTable.CachedString865();
                                                        flag7 = true;
                                                    }
                                                    else
                                                    {
                                                        text8 = array[k + 2].Substring(0, 8);
                                                        text9 = array[k + 2].Substring(9, 4);
                                                        text9 += StringTable.CachedString865();
                                                        flag7 = true;
                                                    }
                                                    text10 = text8 + StringTable.CachedString866() + text9;
                                                }
                                                else if (array[k].IndexOf(StringTable.CachedString867(), 0) == 0 & flag9 && !flag5)
                                                {
                                                    string s6 = array[k].Replace(StringTable.CachedString868(), StringTable.LoadText419());
                                                    int num8 = 0;
                                                    int.TryParse(s6, out num8);
                                                    if (num8 < array[k + 1].Length)
                                                    {
                                                        _ = array[k + 1].Substring(0, num8);
                                                        flag5 = true;
                                                    }
                                                }
                                                else if (array[k].IndexOf(StringTable.CachedString869(), 0) == 0 & flag11 && !flag6)
                                                {
                                                    // The status text found here is matched against five
                                                    // strings after the scan; this branch needs a digit
                                                    // at index 6 of the token.
                                                    string s7 = array[k].Replace(StringTable.CachedString869(), StringTable.LoadText419());
                                                    int num9 = 0;
                                                    int.TryParse(s7, out num9);
                                                    if (num9 < array[k + 1].Length)
                                                    {
                                                        text11 = array[k + 1].Substring(0, num9);
                                                        flag6 = true;
                                                    }
                                                }
                                            }
                                            catch
                                            {
                                            }
                                        }
                                        // The subject from the key pass wins; the scanned value
                                        // replaces it only when that pass found nothing.
                                        string text13 = subject;
                                        if (text13.Length == 0 && text5.Length > 0)
                                        {
                                            text13 = text5;
                                        }
                                        // start and end from the fixed-offset reads win in the
                                        // same way, with the scanned 8-character values as
                                        // fallback. If a value is still empty, Substring below
                                        // throws and the method returns 0 with no task added.
                                        string text14 = start;
                                        string text15 = end;
                                        if (start.Length == 0 && startText.Length > 0)
                                        {
                                            text14 = startText;
                                        }
                                        if (end.Length == 0 && endText.Length > 0)
                                        {
                                            text15 = endText;
                                        }
                                        // Regroups the 8 characters 4-2-2 with LoadText224 between
                                        // groups and CachedString870 at the end, so 12345678
                                        // becomes 1234, 56 and 78 joined by that separator. The
                                        // result must be text that Convert.ToDateTime accepts
                                        // under the current culture.
                                        string text16 = text14.Substring(0, 4);
                                        text16 += StringTable.LoadText224();
                                        text16 += text14.Substring(4, 2);
                                        text16 += StringTable.LoadText224();
                                        text16 += text14.Substring(6, 2);
                                        text16 += StringTable.CachedString870();
                                        string text17 = text15.Substring(0, 4);
                                        text17 += StringTable.LoadText224();
                                        text17 += text15.Substring(4, 2);
                                        text17 += StringTable.LoadText224();
                                        text17 += text15.Substring(6, 2);
                                        text17 += StringTable.CachedString870();
                                        // text18 stays empty unless a reminder token was found,
                                        // and an empty text18 means no reminder is set.
                                        string text18 = string.Empty;
                                        try
                                        {
                                            if (flag7)
                                            {
                                                // The slices at 0, 4, 6, 9, 11 and 13 need text10 to
                                                // be at least 15 characters long. On shorter text
                                                // Substring throws partway and the catch keeps
                                                // whatever was already appended. The later
                                                // conversion of that partial text may then fail,
                                                // which is also ignored.
                                                text18 = text10.Substring(0, 4);
                                                text18 += StringTable.LoadText224();
                                                text18 += text10.Substring(4, 2);
                                                text18 += StringTable.LoadText224();
                                                text18 += text10.Substring(6, 2);
                                                text18 += StringTable.LoadText82();
                                                text18 += text10.Substring(9, 2);
                                                text18 += StringTable.LoadText582();
                                                text18 += text10.Substring(11, 2);
                                                text18 += StringTable.LoadText582();
                                                text18 += text10.Substring(13, 2);
                                            }
                                        }
                                        catch
                                        {
                                        }
                                        // Both conversions sit outside any local try, so an
                                        // unparsable date ends the method through the outer catch
                                        // with 0 and nothing is added to parsedTasks.
                                        DateTime d = Convert.ToDateTime(text16);
                                        DateTime t = Convert.ToDateTime(text17);
                                        MapiTask mapiTask = null;
                                        try
                                        {
                                            // Both dates are shifted by the local UTC offset in
                                            // effect at the moment of parsing, not the offset at
                                            // the task's own dates; with an offset of +02:00 a
                                            // start at 00:00 becomes 02:00.
                                            TimeSpan utcOffset = TimeZone.CurrentTimeZone.GetUtcOffset(DateTime.Now);
                                            DateTime startDate = d.Add(utcOffset);
                                            DateTime endDate = t.Add(utcOffset);
                                            // mapiTask stays null if the constructor throws. The
                                            // guarded setters below then fail quietly, while the
                                            // unguarded Body and Status assignments would raise
                                            // into the outer catch and make the method return 0.
                                            mapiTask = new MapiTask(text13, string.Empty, startDate, endDate);
                                        }
                                        catch
                                        {
                                        }
                                        if (text18.Length > 0)
                                        {
                                            try
                                            {
                                                // The reminder string is converted under the current
                                                // culture; any failure leaves the task without a
                                                // reminder time.
                                                DateTime reminderTime = Convert.ToDateTime(text18);
                                                mapiTask.ReminderTime = reminderTime;
                                            }
                                            catch
                                            {
                                            }
                                        }
                                        if (text2.Length > 0)
                                        {
                                            try
                                            {
                                                DateTime dateTime = new DateTime(1970, 1, 1);
                                                double value = Convert.ToDouble(text2);
                                                DateTime lastUpdate = dateTime.AddSeconds(value);
                                                mapiTask.LastUpdate = lastUpdate;
                                            }
                                            catch
                                            {
                                            }
                                        }
                                        if (flag8)
                                        {
                                            try
                                            {
                                                // Convert.ToInt16 throws for text that is not a
                                                // whole number or lies outside -32768 to 32767; the
                                                // task then keeps its default percentage.
                                                mapiTask.PercentComplete = Convert.ToInt16(percentText);
                                            }
                                            catch
                                            {
                                            }
                                        }
                                        if (text4.Length > 0)
                                        {
                                            mapiTask.Body = text4;
                                        }
                                        // Five status strings map to MapiTaskStatus values; any
                                        // other text leaves the status the constructor gave the
                                        // task.
                                        if (text11.Length > 0)
                                        {
                                            if (text11 == StringTable.CachedString871())
                                            {
                                                mapiTask.Status = MapiTaskStatus.InProgress;
                                            }
                                            else if (text11 == StringTable.CachedString872())
                                            {
                                                mapiTask.Status = MapiTaskStatus.Complete;
                                            }
                                            else if (text11 == StringTable.CachedString873())
                                            {
                                                mapiTask.Status = MapiTaskStatus.Waiting;
                                            }
                                            else if (text11 == StringTable.CachedString874())
                                            {
                                                mapiTask.Status = MapiTaskStatus.NotStarted;
                                            }
                                            else if (text11 == StringTable.CachedString875())
                                            {
                                                mapiTask.Status = MapiTaskStatus.Deferred;
                                            }
                                        }
                                        // The finished task is appended to parsedTasks before the
                                        // method reports success with 15.
                                        this.parsedTasks.Add(mapiTask);
                                    }
                                    else
                                    {
                                        DateTime dateTime2 = Convert.ToDateTime(start);
                                        DateTime dateTime3 = Convert.ToDateTime(end);
                                        MapiTask item = new MapiTask(subject, string.Empty, dateTime2, dateTime3);
                                        this.parsedTasks.Add(item);
                                    }
                                    // 15 tells the caller a task was built from the second layout,
                                    // as opposed to 8 for the first layout and 0 for failure.
                                    return 15;
                                }
                            }
                        }
                    }
                }
            }
            catch
            {
            }
            // Reached on a missing file, an unrecognized first value, a missing separator or any
            // exception; ref arguments may already hold values written before a failure.
            return 0;
        }

        /// <summary>
        /// Returns the integer under the first key, or 0 if it is absent or not numeric. Through
        /// folder it also returns the cleaned value under CachedString850, the same key
        /// ParseTaskFile's first layout reads as start. The two reads run in separate try blocks,
        /// so a failed number does not stop the folder read. folder is written only when a
        /// non-empty value is found.
        /// </summary>
        private int ReadFolderAndVersion(string path, ref string folder)
        {
            int result = 0;
            try
            {
                if (File.Exists(path))
                {
                    byte[] bytes = File.ReadAllBytes(path);
                    string @string = Encoding.UTF8.GetString(bytes);
                    try
                    {
                        // Same extraction as in ParseTaskFile; a missing key makes array[1] throw,
                        // and the catch keeps result at 0.
                        string[] array = global::System.Text.RegularExpressions.Regex.Split(@string, StringTable.CachedString847());
                        if (array.Length != 0)
                        {
                            array = global::System.Text.RegularExpressions.Regex.Split(array[1], StringTable.LoadText582());
                            if (array.Length > 1)
                            {
                                array = global::System.Text.RegularExpressions.Regex.Split(array[1], StringTable.LoadText403());
                                if (array.Length != 0)
                                {
                                    // Convert.ToInt32 throws on non-numeric or out-of-range text;
                                    // the catch below keeps result at 0.
                                    result = Convert.ToInt32(array[0]);
                                }
                            }
                        }
                    }
                    catch
                    {
                    }
                    try
                    {
                        string[] array = global::System.Text.RegularExpressions.Regex.Split(@string, StringTable.CachedString850());
                        if (array.Length != 0)
                        {
                            array = global::System.Text.RegularExpressions.Regex.Split(array[1], StringTable.LoadText582());
                            if (array.Length > 1)
                            {
                                array = global::System.Text.RegularExpressions.Regex.Split(array[1], StringTable.LoadText403());
                                if (array.Length != 0)
                                {
                                    string text = string.Empty;
                                    string text2 = array[0];
                                    // num is the index of the last piece after the second split.
                                    // With exactly two pieces, text is the first piece as well, so
                                    // the quote test looks at both ends of the same value.
                                    int num = array.Length - 1;
                                    if (num > 1)
                                    {
                                        text = array[num];
                                    }
                                    else
                                    {
                                        text = array[0];
                                    }
                                    if (text2[0] == '"' && text[text.Length - 1] == '"')
                                    {
                                        // With two pieces the quotes are stripped from the first
                                        // one, so "/docs/archive/" becomes /docs/archive/ before
                                        // the slash trimming below.
                                        if (num == 1)
                                        {
                                            text2 = text2.Remove(0, 1);
                                            text2 = text2.Remove(text2.Length - 1, 1);
                                        }
                                        else
                                        {
                                            string text3 = string.Empty;
                                            for (int i = 0; i < num; i++)
                                            {
                                                text3 += array[i];
                                                if (i == 0)
                                                {
                                                    text3 = text2.Remove(0, 1);
                                                }
                                            }
                                            text3 = text3.Remove(text3.Length - 1, 1);
                                            text2 = text3;
                                        }
                                    }
                                    // Drops at most one leading and one trailing slash, so
                                    // /docs/archive/ becomes docs/archive. A value of just /
                                    // becomes empty after the first removal and then throws on the
                                    // index check, and the catch leaves folder unchanged.
                                    if (text2.Length > 0)
                                    {
                                        if (text2[0] == '/')
                                        {
                                            text2 = text2.Remove(0, 1);
                                        }
                                        if (text2[text2.Length - 1] == '/')
                                        {
                                            text2 = text2.Remove(text2.Length - 1, 1);
                                        }
                                        folder = text2;
                                    }
                                }
                            }
                        }
                    }
                    catch
                    {
                    }
                }
            }
            catch
            {
            }
            // 0 when the file is missing or the first value could not be read; whether folder was
            // written does not depend on this result.
            return result;
        }

        /// <summary>
        /// Formats dtStart with CachedString877, combines it with rrule through the CachedString876
        /// format string, and lets Aspose.Email's CalendarRecurrence expand the occurrences between
        /// dtStart and dtEnd. The list count is never negative, so the cast to uint keeps its
        /// value. Nothing here catches exceptions, so a rule the library cannot parse throws to the
        /// caller. Each call builds a fresh recurrence object and materializes the whole occurrence
        /// list just to count it.
        /// </summary>
        private static uint CountRecurrences(DateTime dtStart, DateTime dtEnd, string rrule)
        {
            Aspose.Email.Calendar.Recurrences.CalendarRecurrence calendarRecurrence = new Aspose.Email.Calendar.Recurrences.CalendarRecurrence(string.Format(StringTable.CachedString876(), dtStart.ToString(StringTable.CachedString877()), rrule));
            return (uint)calendarRecurrence.GenerateOccurrences(dtStart, dtEnd).Count;
        }

        /// <summary>
        /// Fills the label arguments from fixed strings chosen by layoutIndex 1 to 8. Only layout 1
        /// writes label5; the others leave it at the caller's value. Any layoutIndex outside 1 to 8
        /// changes nothing, so callers should pass initialized defaults. Some strings are shared:
        /// CachedString895 is label6 for layouts 3, 5 and 6, CachedString901 is label6 for layouts
        /// 4 and 7, and CachedString907 is label7 for layouts 5 and 6.
        /// </summary>
        private void LoadFieldLabels(ref string label1, ref string label2, ref string label3, ref string label4, ref string label5, ref string label6, ref string label7)
        {
            if (this.layoutIndex == 1)
            {
                label1 = StringTable.CachedString878();
                label2 = StringTable.CachedString879();
                label3 = StringTable.CachedString880();
                label4 = StringTable.CachedString881();
                label5 = StringTable.CachedString882();
                label6 = StringTable.CachedString883();
                label7 = StringTable.CachedString884();
                return;
            }
            // From this layout onward label5 is never assigned, so it keeps whatever the caller
            // passed in.
            if (this.layoutIndex == 2)
            {
                label1 = StringTable.CachedString885();
                label2 = StringTable.CachedString886();
                label3 = StringTable.CachedString887();
                label4 = StringTable.CachedString888();
                label6 = StringTable.CachedString889();
                label7 = StringTable.CachedString890();
                return;
            }
            if (this.layoutIndex == 3)
            {
                label1 = StringTable.CachedString891();
                label2 = StringTable.CachedString892();
                label3 = StringTable.CachedString893();
                label4 = StringTable.CachedString894();
                label6 = StringTable.CachedString895();
                label7 = StringTable.CachedString896();
                return;
            }
            if (this.layoutIndex == 4)
            {
                label1 = StringTable.CachedString897();
                label2 = StringTable.CachedString898();
                label3 = StringTable.CachedString899();
                label4 = StringTable.CachedString900();
                label6 = StringTable.CachedString901();
                label7 = StringTable.CachedString902();
                return;
            }
            if (this.layoutIndex == 5)
            {
                label1 = StringTable.CachedString903();
                label2 = StringTable.CachedString904();
                label3 = StringTable.CachedString905();
                label4 = StringTable.CachedString906();
                label6 = StringTable.CachedString895();
                label7 = StringTable.CachedString907();
                return;
            }
            if (this.layoutIndex == 6)
            {
                label1 = StringTable.CachedString908();
                label2 = StringTable.CachedString909();
                label3 = StringTable.CachedString910();
                label4 = StringTable.CachedString911();
                label6 = StringTable.CachedString895();
                label7 = StringTable.CachedString907();
                return;
            }
            if (this.layoutIndex == 7)
            {
                label1 = StringTable.CachedString912();
                label2 = StringTable.CachedString913();
                label3 = StringTable.CachedString914();
                label4 = StringTable.CachedString915();
                label6 = StringTable.CachedString901();
                label7 = StringTable.CachedString916();
                return;
            }
            // The last layout needs no return, since the method ends right after this block either
            // way.
            if (this.layoutIndex == 8)
            {
                label1 = StringTable.CachedString917();
                label2 = StringTable.CachedString918();
                label3 = StringTable.CachedString919();
                label4 = StringTable.CachedString920();
                label6 = StringTable.CachedString921();
                label7 = StringTable.CachedString922();
            }
        }
    }
}

/*
 * Converts content pulled from Lotus Notes documents and Aspose MAPI contacts into text and markup
 * for the Wizard form. Text is rewritten by fixed, ordered chains of substring replacements whose
 * sources and targets all come from StringTable. GetMultipartMime walks a Notes MIME tree
 * depth-first, returning the text of text parts and recording parts of the mr() type in the shared
 * lists boundaries, mimeHeaders and contentTexts, which only grow here. ExtractHtml reports
 * through the shared field extractedHtml rather than a return value. The contact and grid readers
 * turn missing objects, unknown slot numbers and exceptions into empty strings.
 */
#region

using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using Aspose.Email.Mapi;
using Domino;
using App.Strings;
using App.Icons;
#endregion

namespace QuadeRio
{   
    public partial class Wizard : Form
    {
        /// <summary>
        /// Rewrites the caller's string in place through ref. It picks one of two replacement
        /// chains depending on which StringTable marker the string holds, and leaves the string as
        /// it is when neither marker is found. Each Replace works on the output of the one before,
        /// so reordering lines can change results whenever one pair's target contains another
        /// pair's source. Every assignment updates the caller's variable at once, so an exception
        /// midway keeps the replacements already done. A null input throws on IndexOf and stays
        /// null, because the empty catch swallows everything.
        /// </summary>
        private void NormalizeText(ref string strString)
        {
            try
            {
                // The first chain wins whenever its marker appears anywhere, including at index 0,
                // even if the second marker is also present.
                if (strString.IndexOf(StringTable.CachedString983(), 0) >= 0)
                {
                    // Several different sources in this chain map to the same target Eb(), here
                    // and further down, so after this call those inputs can no longer be told
                    // apart.
                    strString = strString.Replace(StringTable.CachedString984(), StringTable.Eb());
                    strString = strString.Replace(StringTable.CachedString985(), StringTable.CachedString986());
                    strString = strString.Replace(StringTable.CachedString987(), StringTable.CachedString988());
                    strString = strString.Replace(StringTable.CachedString989(), StringTable.CachedString990());
                    strString = strString.Replace(StringTable.CachedString991(), StringTable.CachedString992());
                    strString = strString.Replace(StringTable.CachedString993(), StringTable.CachedString994());
                    strString = strString.Replace(StringTable.CachedString995(), StringTable.CachedString996());
                    strString = strString.Replace(StringTable.CachedString997(), StringTable.CachedString998());
                    strString = strString.Replace(StringTable.CachedString999(), StringTable.CachedString1000());
                    strString = strString.Replace(StringTable.CachedString1001(), StringTable.CachedString1002());
                    strString = strString.Replace(StringTable.CachedString1003(), StringTable.CachedString1004());
                    strString = strString.Replace(StringTable.CachedString1005(), StringTable.CachedString1006());
                    strString = strString.Replace(StringTable.CachedString1007(), StringTable.CachedString1008());
                    strString = strString.Replace(StringTable.CachedString1009(), StringTable.Eb());
                    strString = strString.Replace(StringTable.CachedString1010(), StringTable.CachedString1011());
                    strString = strString.Replace(StringTable.CachedString1012(), StringTable.CachedString1013());
                    strString = strString.Replace(StringTable.CachedString1014(), StringTable.CachedString1015());
                    strString = strString.Replace(StringTable.CachedString1016(), StringTable.CachedString1017());
                    strString = strString.Replace(StringTable.CachedString1018(), StringTable.CachedString1019());
                    strString = strString.Replace(StringTable.CachedString1020(), StringTable.CachedString1021());
                    strString = strString.Replace(StringTable.CachedString1022(), StringTable.CachedString1023());
                    strString = strString.Replace(StringTable.CachedString1024(), StringTable.CachedString1025());
                    strString = strString.Replace(StringTable.CachedString1026(), StringTable.CachedString1027());
                    strString = strString.Replace(StringTable.CachedString1028(), StringTable.CachedString1029());
                    strString = strString.Replace(StringTable.CachedString1030(), StringTable.CachedString1031());
                    strString = strString.Replace(StringTable.CachedString1032(), StringTable.CachedString1033());
                    strString = strString.Replace(StringTable.CachedString1034(), StringTable.CachedString1035());
                    strString = strString.Replace(StringTable.CachedString1036(), StringTable.CachedString1037());
                    strString = strString.Replace(StringTable.CachedString1038(), StringTable.CachedString1039());
                    strString = strString.Replace(StringTable.CachedString1040(), StringTable.CachedString1041());
                    strString = strString.Replace(StringTable.CachedString1042(), StringTable.CachedString1043());
                    strString = strString.Replace(StringTable.CachedString1044(), StringTable.CachedString1045());
                    strString = strString.Replace(StringTable.CachedString1046(), StringTable.CachedString1047());
                    strString = strString.Replace(StringTable.CachedString1048(), StringTable.CachedString1049());
                    strString = strString.Replace(StringTable.CachedString1050(), StringTable.CachedString1051());
                    strString = strString.Replace(StringTable.CachedString1052(), StringTable.CachedString1053());
                    strString = strString.Replace(StringTable.CachedString1054(), StringTable.CachedString1055());
                    strString = strString.Replace(StringTable.CachedString1056(), StringTable.CachedString1057());
                    strString = strString.Replace(StringTable.CachedString1058(), StringTable.CachedString1059());
                    strString = strString.Replace(StringTable.CachedString1060(), StringTable.CachedString1061());
                    strString = strString.Replace(StringTable.CachedString1062(), StringTable.CachedString1063());
                    strString = strString.Replace(StringTable.CachedString1064(), StringTable.CachedString1065());
                    strString = strString.Replace(StringTable.CachedString1066(), StringTable.CachedString1067());
                    strString = strString.Replace(StringTable.CachedString1068(), StringTable.CachedString1069());
                    strString = strString.Replace(StringTable.CachedString1070(), StringTable.CachedString1071());
                    strString = strString.Replace(StringTable.CachedString1072(), StringTable.CachedString1073());
                    strString = strString.Replace(StringTable.CachedString1074(), StringTable.CachedString1075());
                    strString = strString.Replace(StringTable.CachedString1076(), StringTable.CachedString1077());
                    strString = strString.Replace(StringTable.CachedString1078(), StringTable.CachedString1079());
                    strString = strString.Replace(StringTable.CachedString1080(), StringTable.CachedString1081());
                    strString = strString.Replace(StringTable.CachedString1082(), StringTable.CachedString1083());
                    strString = strString.Replace(StringTable.CachedString1084(), StringTable.CachedString1085());
                    strString = strString.Replace(StringTable.CachedString1086(), StringTable.CachedString1087());
                    strString = strString.Replace(StringTable.CachedString1088(), StringTable.CachedString1089());
                    strString = strString.Replace(StringTable.CachedString1090(), StringTable.CachedString1091());
                    strString = strString.Replace(StringTable.CachedString1092(), StringTable.Eb());
                    strString = strString.Replace(StringTable.CachedString1093(), StringTable.CachedString1094());
                    strString = strString.Replace(StringTable.CachedString1095(), StringTable.CachedString1096());
                    strString = strString.Replace(StringTable.CachedString1097(), StringTable.CachedString1098());
                    strString = strString.Replace(StringTable.CachedString1099(), StringTable.CachedString1100());
                    strString = strString.Replace(StringTable.CachedString1101(), StringTable.CachedString1102());
                    strString = strString.Replace(StringTable.CachedString1103(), StringTable.CachedString1104());
                    strString = strString.Replace(StringTable.CachedString1105(), StringTable.CachedString1106());
                    strString = strString.Replace(StringTable.CachedString1107(), StringTable.CachedString1108());
                    strString = strString.Replace(StringTable.CachedString1109(), StringTable.CachedString1110());
                    strString = strString.Replace(StringTable.CachedString1111(), StringTable.CachedString1112());
                    strString = strString.Replace(StringTable.CachedString1113(), StringTable.CachedString1114());
                    strString = strString.Replace(StringTable.CachedString1115(), StringTable.CachedString1116());
                    strString = strString.Replace(StringTable.CachedString1117(), StringTable.CachedString1118());
                    strString = strString.Replace(StringTable.CachedString1119(), StringTable.CachedString1120());
                    strString = strString.Replace(StringTable.CachedString1121(), StringTable.CachedString1122());
                    strString = strString.Replace(StringTable.CachedString1123(), StringTable.CachedString1124());
                    strString = strString.Replace(StringTable.CachedString1125(), StringTable.CachedString1126());
                    strString = strString.Replace(StringTable.CachedString1127(), StringTable.CachedString1128());
                    strString = strString.Replace(StringTable.CachedString1129(), StringTable.CachedString1130());
                    strString = strString.Replace(StringTable.CachedString1131(), StringTable.CachedString1132());
                    strString = strString.Replace(StringTable.CachedString1133(), StringTable.CachedString1134());
                    strString = strString.Replace(StringTable.CachedString1135(), StringTable.CachedString1136());
                    strString = strString.Replace(StringTable.CachedString1137(), StringTable.CachedString1138());
                    strString = strString.Replace(StringTable.CachedString1139(), StringTable.CachedString1140());
                    strString = strString.Replace(StringTable.CachedString1141(), StringTable.CachedString1142());
                    strString = strString.Replace(StringTable.CachedString1143(), StringTable.CachedString1144());

                    strString = strString.Replace(StringTable.CachedString1145(), StringTable.CachedString1146());
                    strString = strString.Replace(StringTable.CachedString1147(), StringTable.CachedString1148());
                    strString = strString.Replace(StringTable.CachedString1149(), StringTable.CachedString1150());
                    strString = strString.Replace(StringTable.CachedString1151(), StringTable.CachedString1152());
                    strString = strString.Replace(StringTable.CachedString1153(), StringTable.CachedString1154());
                    strString = strString.Replace(StringTable.CachedString1155(), StringTable.CachedString1156());
                    strString = strString.Replace(StringTable.CachedString1157(), StringTable.CachedString1158());
                    strString = strString.Replace(StringTable.CachedString1159(), StringTable.CachedString1160());
                    strString = strString.Replace(StringTable.CachedString1161(), StringTable.CachedString1162());
                    strString = strString.Replace(StringTable.CachedString1163(), StringTable.CachedString1164());
                    strString = strString.Replace(StringTable.CachedString1165(), StringTable.CachedString1166());
                    strString = strString.Replace(StringTable.CachedString1167(), StringTable.CachedString1168());
                    strString = strString.Replace(StringTable.CachedString1169(), StringTable.CachedString1170());
                    strString = strString.Replace(StringTable.CachedString1171(), StringTable.CachedString1172());
                    strString = strString.Replace(StringTable.CachedString1173(), StringTable.CachedString1174());
                    strString = strString.Replace(StringTable.CachedString1175(), StringTable.CachedString1176());
                    strString = strString.Replace(StringTable.CachedString1177(), StringTable.CachedString1178());
                    strString = strString.Replace(StringTable.CachedString1179(), StringTable.CachedString1180());
                }
                else if (strString.IndexOf(StringTable.CachedString1182(), 0) > 0)
                {
                    // Reached only when the first marker is absent and the second marker occurs
                    // after index 0. A string that starts with the second marker matches neither
                    // branch and comes back unchanged. Most targets in this chain are values the
                    // first chain also produces, so alternate source forms end up with the same
                    // output.
                    strString = strString.Replace(StringTable.CachedString1183(), StringTable.P());
                    strString = strString.Replace(StringTable.CachedString1184(), StringTable.CachedString1081());
                    strString = strString.Replace(StringTable.CachedString1185(), StringTable.CachedString1083());
                    strString = strString.Replace(StringTable.CachedString1186(), StringTable.CachedString1085());
                    strString = strString.Replace(StringTable.CachedString1187(), StringTable.CachedString1087());
                    strString = strString.Replace(StringTable.CachedString1188(), StringTable.CachedString1089());
                    strString = strString.Replace(StringTable.CachedString1189(), StringTable.CachedString1091());
                    strString = strString.Replace(StringTable.CachedString1190(), StringTable.CachedString1094());
                    strString = strString.Replace(StringTable.CachedString1191(), StringTable.CachedString1096());
                    strString = strString.Replace(StringTable.CachedString1192(), StringTable.CachedString1098());
                    strString = strString.Replace(StringTable.CachedString1193(), StringTable.CachedString1100());
                    strString = strString.Replace(StringTable.CachedString1194(), StringTable.CachedString1102());
                    strString = strString.Replace(StringTable.CachedString1195(), StringTable.Eb());
                    strString = strString.Replace(StringTable.CachedString1196(), StringTable.CachedString1110());
                    strString = strString.Replace(StringTable.CachedString1197(), StringTable.CachedString1112());
                    strString = strString.Replace(StringTable.CachedString1198(), StringTable.CachedString1114());
                    strString = strString.Replace(StringTable.CachedString1199(), StringTable.CachedString1116());
                    strString = strString.Replace(StringTable.CachedString1200(), StringTable.CachedString1118());
                    strString = strString.Replace(StringTable.CachedString1201(), StringTable.CachedString1120());
                    strString = strString.Replace(StringTable.CachedString1202(), StringTable.Eb());
                    strString = strString.Replace(StringTable.CachedString1203(), StringTable.CachedString1124());
                    strString = strString.Replace(StringTable.CachedString1204(), StringTable.CachedString1126());
                    strString = strString.Replace(StringTable.CachedString1205(), StringTable.CachedString1065());
                    strString = strString.Replace(StringTable.CachedString1206(), StringTable.CachedString1128());
                    strString = strString.Replace(StringTable.CachedString1207(), StringTable.CachedString1130());
                    strString = strString.Replace(StringTable.CachedString1208(), StringTable.CachedString1132());
                    strString = strString.Replace(StringTable.CachedString1209(), StringTable.CachedString1134());
                    strString = strString.Replace(StringTable.CachedString1210(), StringTable.CachedString1136());
                    strString = strString.Replace(StringTable.CachedString1211(), StringTable.CachedString1138());
                    strString = strString.Replace(StringTable.CachedString1212(), StringTable.CachedString1140());
                    strString = strString.Replace(StringTable.CachedString1213(), StringTable.P());
                    strString = strString.Replace(StringTable.CachedString1214(), StringTable.CachedString1144());
                    strString = strString.Replace(StringTable.CachedString1215(), StringTable.CachedString1146());
                    strString = strString.Replace(StringTable.CachedString1216(), StringTable.CachedString1148());
                    strString = strString.Replace(StringTable.CachedString1217(), StringTable.CachedString1150());
                    strString = strString.Replace(StringTable.CachedString1218(), StringTable.CachedString1152());
                    strString = strString.Replace(StringTable.CachedString1219(), StringTable.CachedString1154());
                    strString = strString.Replace(StringTable.CachedString1220(), StringTable.Eb());
                    strString = strString.Replace(StringTable.CachedString1221(), StringTable.CachedString1158());
                    strString = strString.Replace(StringTable.CachedString1222(), StringTable.CachedString1160());
                    strString = strString.Replace(StringTable.CachedString1223(), StringTable.CachedString1162());
                    strString = strString.Replace(StringTable.CachedString1224(), StringTable.CachedString1164());
                    strString = strString.Replace(StringTable.CachedString1225(), StringTable.CachedString1166());
                    strString = strString.Replace(StringTable.CachedString1226(), StringTable.CachedString1172());
                    strString = strString.Replace(StringTable.CachedString1227(), StringTable.Eb());
                    strString = strString.Replace(StringTable.CachedString1228(), StringTable.Eb());
                    strString = strString.Replace(StringTable.CachedString1229(), StringTable.Eb());
                    strString = strString.Replace(StringTable.CachedString1230(), StringTable.Eb());
                    strString = strString.Replace(StringTable.CachedString1231(), StringTable.Eb());
                    strString = strString.Replace(StringTable.CachedString1232(), StringTable.Eb());
                    strString = strString.Replace(StringTable.CachedString1233(), StringTable.Eb());
                    strString = strString.Replace(StringTable.CachedString1234(), StringTable.CachedString1004());
                    strString = strString.Replace(StringTable.CachedString1235(), StringTable.Eb());
                    strString = strString.Replace(StringTable.CachedString1236(), StringTable.Eb());
                    strString = strString.Replace(StringTable.CachedString1237(), StringTable.CI());
                    strString = strString.Replace(StringTable.CachedString1238(), StringTable.Eb());
                    strString = strString.Replace(StringTable.CachedString1239(), StringTable.Eb());
                    strString = strString.Replace(StringTable.CachedString1240(), StringTable.Eb());
                    strString = strString.Replace(StringTable.CachedString1241(), StringTable.Eb());
                    strString = strString.Replace(StringTable.CachedString1242(), StringTable.Eb());
                    strString = strString.Replace(StringTable.CachedString1243(), StringTable.Eb());
                    strString = strString.Replace(StringTable.CachedString1244(), StringTable.Eb());
                    strString = strString.Replace(StringTable.CachedString1245(), StringTable.Eb());
                    strString = strString.Replace(StringTable.CachedString1246(), StringTable.Eb());
                    strString = strString.Replace(StringTable.CachedString1247(), StringTable.CachedString1035());
                    strString = strString.Replace(StringTable.CachedString1248(), StringTable.Eb());
                    strString = strString.Replace(StringTable.CachedString1249(), StringTable.Eb());
                    strString = strString.Replace(StringTable.CachedString1250(), StringTable.Eb());

                    // This group, keyed by the short-named StringTable members, runs after the
                    // numbered pairs, so it also rewrites text those pairs produced.
                    strString = strString.Replace(StringTable.Mb(), StringTable.MC());
                    strString = strString.Replace(StringTable.Mc(), StringTable.BQ());
                    strString = strString.Replace(StringTable.MD(), StringTable.Md());
                    strString = strString.Replace(StringTable.ME(), StringTable.Me());
                    strString = strString.Replace(StringTable.MF(), StringTable.LoadText583());
                    strString = strString.Replace(StringTable.Mf(), StringTable.MG());
                    strString = strString.Replace(StringTable.Mg(), StringTable.MH());
                    strString = strString.Replace(StringTable.Mh(), StringTable.Bz());
                    strString = strString.Replace(StringTable.MI(), StringTable.Mi());
                    strString = strString.Replace(StringTable.MJ(), StringTable.Mj());
                    strString = strString.Replace(StringTable.MK(), StringTable.Mk());
                    // This pair produces the very marker that selected this branch, and the MO()
                    // pair below produces the first branch's marker. A second call on the result
                    // may therefore take the other branch and rewrite the text again.
                    strString = strString.Replace(StringTable.ML(), StringTable.CachedString1182());
                    strString = strString.Replace(StringTable.Ml(), StringTable.MM());
                    strString = strString.Replace(StringTable.Mm(), StringTable.LoadText579());
                    strString = strString.Replace(StringTable.MN(), StringTable.Mn());
                    strString = strString.Replace(StringTable.MO(), StringTable.CachedString983());
                    strString = strString.Replace(StringTable.Mo(), StringTable.MP());
                    strString = strString.Replace(StringTable.Mp(), StringTable.MQ());
                    strString = strString.Replace(StringTable.Mq(), StringTable.MR());
                    strString = strString.Replace(StringTable.Mr(), StringTable.MS());
                    strString = strString.Replace(StringTable.Ms(), StringTable.Eb());
                    strString = strString.Replace(StringTable.MT(), StringTable.Mt());
                    strString = strString.Replace(StringTable.MU(), StringTable.Mu());
                    strString = strString.Replace(StringTable.MV(), StringTable.CachedString1049());
                    strString = strString.Replace(StringTable.Mv(), StringTable.MW());
                    strString = strString.Replace(StringTable.Mw(), StringTable.MX());
                    strString = strString.Replace(StringTable.Mx(), StringTable.MY());
                    strString = strString.Replace(StringTable.My(), StringTable.MZ());
                    strString = strString.Replace(StringTable.Mz(), StringTable.mA());
                    strString = strString.Replace(StringTable.ma(), StringTable.CachedString1073());
                    // Repeats a pair used earlier in this branch. Running it again after the
                    // short-named group also converts any new occurrences of its source that the
                    // replacements since then created.
                    strString = strString.Replace(StringTable.CachedString1210(), StringTable.CachedString1136());
                    strString = strString.Replace(StringTable.mB(), StringTable.mb());
                    strString = strString.Replace(StringTable.mC(), StringTable.mc());
                    strString = strString.Replace(StringTable.mD(), StringTable.md());
                    strString = strString.Replace(StringTable.mE(), StringTable.me());
                    strString = strString.Replace(StringTable.mF(), StringTable.mf());
                    strString = strString.Replace(StringTable.mG(), StringTable.mg());
                    strString = strString.Replace(StringTable.mH(), StringTable.mh());
                    strString = strString.Replace(StringTable.mI(), StringTable.mi());
                    strString = strString.Replace(StringTable.mJ(), StringTable.mj());
                    strString = strString.Replace(StringTable.mK(), StringTable.mk());
                    strString = strString.Replace(StringTable.mL(), StringTable.CachedString1104());
                    strString = strString.Replace(StringTable.ml(), StringTable.mM());
                    // Repeats the MT() pair after the rest of the group, so occurrences of MT()
                    // produced by the replacements in between are converted too.
                    strString = strString.Replace(StringTable.MT(), StringTable.Mt());
                }
            }
            catch { }
        }

        /// <summary>
        /// Returns null when the header is null, lacks the mm() marker or lacks the mN() marker.
        /// Otherwise it takes the text after mN(), cuts it at the first Bz(), and prefixes mO()
        /// unless nothing is left. For a header whose text after mN() reads abc, then Bz(), then
        /// def, the result is mO() followed by abc. If Bz() comes right after mN(), an empty string
        /// is returned without the prefix.
        /// </summary>
        public static string GetBoundary(string header)
        {
            string boundary = null;
            if (header != null && header.Contains(StringTable.mm()))
            {
                int boundaryStart = header.IndexOf(StringTable.mN());
                if (boundaryStart < 0) return null;
                boundary = header.Substring(boundaryStart + StringTable.mN().Length);
                // IndexOf plus one being above zero is the same test as IndexOf being
                // non-negative; when no Bz() follows, the whole rest of the header is kept.
                if (boundary.IndexOf(StringTable.Bz()) + 1 > 0) boundary = boundary.Substring(0, boundary.IndexOf(StringTable.Bz()));
                if (boundary.Length > 0) boundary = StringTable.mO() + boundary;
            }
            return boundary;
        }
        /// <summary>
        /// Builds the text of a Notes MIME entity and all its descendants by recursion, appending
        /// each child's result after the entity's own text, in sibling order. The closing
        /// replacement chain runs at every level, so text from a nested part passes through it once
        /// in its own call and once more in each ancestor's call. An exception is caught by the
        /// call in which it happens, and that call still returns the text it had so far. The parent
        /// then carries on with the remaining siblings.
        /// </summary>
        public static string GetMultipartMime(NotesMIMEEntity nMime)
        {
            string noteData = string.Empty;  
            try
            {
                // A null entity contributes nothing, so a null child returned by the tree walk
                // cannot break concatenation.
                if (nMime == null) return string.Empty;

                if (nMime.ContentType == StringTable.mq() || nMime.ContentType == StringTable.mR()) global::QuadeRio.Wizard.GetBoundary(nMime.Headers);

                if (nMime.ContentType == StringTable.LoadText485())
                { 
                    // Decoding first makes ContentAsText return the decoded body rather than its
                    // transfer-encoded form.
                    nMime.DecodeContent();
                    noteData += nMime.ContentAsText;
                }

                else if (nMime.ContentType == StringTable.mr())
                {
                    // Forcing base64 here means the ContentAsText stored below is the base64 body,
                    // so contentTexts holds encoded data for these parts.
                    nMime.EncodeContent(MIME_ENCODING.ENC_BASE64);
                    // Strips every occurrence of mS() and ms() from the raw headers before the
                    // content ID is searched for, so neither can appear in the stored header or
                    // ID.
                    string imgHeader = nMime.Headers.Replace(StringTable.mS(), StringTable.Eb()).Replace(StringTable.ms(), StringTable.Eb());
                    int x = imgHeader.IndexOf(StringTable.Mn());
                    int y = imgHeader.LastIndexOf(StringTable.MP());
                    // Without an Mn() before the last MP(), the part is skipped and its children
                    // are not visited. noteData is still empty at this point, so the call returns
                    // an empty string and adds nothing to the shared lists.
                    if (x < 0 || y <= x) return noteData == null ? string.Empty : noteData;
                    // The ID begins one character after the start of Mn() and ends before the last
                    // MP(). For x = 10 and y = 25, characters 11 through 24 of the cleaned header
                    // are taken. If MP() comes right after that first character, the ID is empty.
                    string contentID = imgHeader.Substring(x + 1);
                    contentID = contentID.Substring(0, contentID.LastIndexOf(StringTable.MP()));
                    // The header kept for mimeHeaders is everything before the first Mn(), the
                    // same position x found above.
                    imgHeader = imgHeader.Substring(0, imgHeader.IndexOf(StringTable.Mn()));
                    // These three Adds keep the lists parallel: each qualifying part puts one
                    // entry in each list at the same index, in the order the tree walk reaches
                    // them. Nothing here clears the lists, so entries pile up across calls.
                    boundaries.Add(StringTable.mT() + contentID);
                    mimeHeaders.Add(imgHeader);
                    contentTexts.Add(nMime.ContentAsText);
                }

                // Depth-first walk: a child's whole subtree is appended before the next sibling is
                // read, and the loop stops when GetNextSibling returns null.
                for (NotesMIMEEntity child = nMime.GetFirstChildEntity(); child != null; child = child.GetNextSibling())                                  
                    noteData = noteData + GetMultipartMime(child);

                if(noteData != null)
                {
                   // This removal runs before the next line, which produces CachedString983().
                   // Marker-plus-newline pairs created by that line are therefore not removed in
                   // this call, although an ancestor call's pass will remove them.
                   noteData = noteData.Replace(StringTable.CachedString983() + global::System.Environment.NewLine, StringTable.Eb());
                   noteData = noteData.Replace(StringTable.mt(), StringTable.CachedString983());
                   noteData = noteData.Replace(StringTable.mU(), StringTable.LoadText583());
                   noteData = noteData.Replace(StringTable.mu(), StringTable.mV());
                   noteData = noteData.Replace(StringTable.mv(), StringTable.CachedString1128());
                   noteData = noteData.Replace(StringTable.mW(), StringTable.CachedString1124());
                   noteData = noteData.Replace(StringTable.mw(), StringTable.CachedString1130());
                   noteData = noteData.Replace(StringTable.mX(), StringTable.CachedString1116());
                   noteData = noteData.Replace(StringTable.mx(), StringTable.CachedString1035());
                   noteData = noteData.Replace(StringTable.mY(), StringTable.CachedString1112());
                   noteData = noteData.Replace(StringTable.my(), StringTable.CachedString1061());
                   noteData = noteData.Replace(StringTable.mZ(), StringTable.CachedString1053());
                   noteData = noteData.Replace(StringTable.mz(), StringTable.CachedString1148());
                   noteData = noteData.Replace(StringTable.NA(), StringTable.CachedString1110());
                   noteData = noteData.Replace(StringTable.NA(), StringTable.CachedString1110());
                   noteData = noteData.Replace(StringTable.Na(), StringTable.CachedString1136());
                   noteData = noteData.Replace(StringTable.NB(), StringTable.CachedString1166());

                   noteData = noteData.Replace(StringTable.Nb(), StringTable.NC());
                   noteData = noteData.Replace(StringTable.Nc(), StringTable.ND());
                   // These five pairs are the same ones that close NormalizeText's first chain:
                   // CachedString984 to Eb(), and CachedString1173 through CachedString1180.
                   noteData = noteData.Replace(StringTable.CachedString984(), StringTable.Eb());
                   noteData = noteData.Replace(StringTable.CachedString1173(), StringTable.CachedString1174());
                   noteData = noteData.Replace(StringTable.Nd(), StringTable.NE());

                   noteData = noteData.Replace(StringTable.CachedString1175(), StringTable.CachedString1176());
                   noteData = noteData.Replace(StringTable.CachedString1177(), StringTable.CachedString1178());
                   noteData = noteData.Replace(StringTable.CachedString1179(), StringTable.CachedString1180());

                   noteData = noteData.Replace(StringTable.Ne(), StringTable.CachedString1176());
                }
            }
            catch
            {

            }
            // noteData starts empty and is only ever appended to or passed through Replace, so
            // callers always receive a non-null string.
            if (noteData != null)
                return noteData;
            else
                return string.Empty;
        }

        /// <summary>
        /// Looks for a segment of htmlBody that starts at an Mn() marker and is accepted in one of
        /// two ways. Either the segment's name matches one of three fixed StringTable values, or a
        /// derived variant of that name appears somewhere in the segment. The accepted segment,
        /// running to the end of the input, is stored in extractedHtml. Nothing is returned, and
        /// when no segment is accepted, extractedHtml keeps its previous value.
        /// </summary>
        public static void ExtractHtml(string htmlBody)
        {
            try
            {
                if (string.IsNullOrEmpty(htmlBody)) return;

                // Only the first Mn() is examined here; later candidates are reached through the
                // recursive call below.
                int start = htmlBody.IndexOf(StringTable.Mn());
                if (start < 0) return;
                string sub = htmlBody.Substring(start);

                int boundaryEnd = sub.IndexOf(StringTable.MP());
                if (boundaryEnd < 0) return;

                // The name is the text from Mn() up to the first MP() after it, with Mn()
                // included, so its first character is the marker's first character.
                string boundary = sub.Substring(0, boundaryEnd);
                string tempBoundary = boundary;

                int boundaryKi = tempBoundary.IndexOf(StringTable.aP());
                // The name is cut only when aP() appears after index 0; at index 0 it stays whole
                // for the comparison below.
                if (boundaryKi > 0) tempBoundary = tempBoundary.Substring(0, boundaryKi);

                // A name equal to one of the three fixed values is accepted at once; any other
                // name is accepted only if its variant is present in the segment.
                if (tempBoundary != StringTable.NF()
                    && tempBoundary != StringTable.Nf()
                    && tempBoundary != StringTable.NG())
                {
                    // The variant inserts LoadText589() after the first character and is then cut
                    // at aP(), matching the cut made above. If MP() sits at the very start of sub,
                    // the name is empty, Substring throws, and the catch leaves extractedHtml
                    // unchanged.
                    boundary = boundary.Substring(0, 1) + StringTable.LoadText589() + boundary.Substring(1);
                    if (boundary.Contains(StringTable.aP())) boundary = boundary.Substring(0, boundary.IndexOf(StringTable.aP()));
                    if (!sub.Contains(boundary))
                    {
                        // Dropping only the first character moves past the current candidate, so
                        // the recursive call searches on from just after it. Each level shortens
                        // the input, so recursion ends once no Mn() remains, going one level
                        // deeper for each rejected candidate.
                        sub = sub.Remove(0, 1);
                        ExtractHtml(sub);
                    }
                    else
                    {
                        extractedHtml = sub;
                    }
                }
                else
                {
                    extractedHtml = sub;
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// Returns the address in slot 1, 2 or 3 of the contact's electronic addresses. Any other
        /// num, a missing contact, collection or slot, a null address or an exception gives an
        /// empty string, never null.
        /// </summary>
        private static string GetEmailAddress(MapiContact objCont, int num)
        {
            try
            {
                if (objCont == null || objCont.ElectronicAddresses == null) return string.Empty;

                MapiContactElectronicAddress addr = null;
                if (num == 1) addr = objCont.ElectronicAddresses.Email1;
                else if (num == 2) addr = objCont.ElectronicAddresses.Email2;
                else if (num == 3) addr = objCont.ElectronicAddresses.Email3;

                if (addr == null) return string.Empty;
                var result = addr.EmailAddress;
                return result == null ? string.Empty : result;
            }
            catch
            {
                return string.Empty;
            }
        }
        /// <summary>
        /// num selects 1 business, 2 second business, 3 home, 4 second home or 5 mobile. Any other
        /// value, null parts and exceptions all give an empty string.
        /// </summary>
        private static string GetPhoneNumber(MapiContact objCont, int num)
        {
            try
            {
                if (objCont == null || objCont.Telephones == null) return string.Empty;

                string phone = null;
                if (num == 1) phone = objCont.Telephones.BusinessTelephoneNumber;
                else if (num == 2) phone = objCont.Telephones.Business2TelephoneNumber;
                else if (num == 3) phone = objCont.Telephones.HomeTelephoneNumber;
                else if (num == 4) phone = objCont.Telephones.Home2TelephoneNumber;
                else if (num == 5) phone = objCont.Telephones.MobileTelephoneNumber;

                return phone == null ? string.Empty : phone;
            }
            catch
            {
                return string.Empty;
            }
        }
        /// <summary>
        /// true reads the home address and false the work address; a missing contact, collection or
        /// address gives an empty string, never null.
        /// </summary>
        private static string GetPhysicalAddress(MapiContact objCont, bool homeAddress)
        {
            try
            {
                if (objCont == null || objCont.PhysicalAddresses == null) return string.Empty;

                MapiContactPhysicalAddress addr = homeAddress
                    ? objCont.PhysicalAddresses.HomeAddress
                    : objCont.PhysicalAddresses.WorkAddress;

                if (addr == null) return string.Empty;
                var result = addr.Address;
                return result == null ? string.Empty : result;
            }
            catch
            {
                return string.Empty;
            }
        }
        /// <summary>
        /// Reads only the business fax slot of the electronic addresses; no other fax entry is
        /// consulted.
        /// </summary>
        private static string GetFaxNumber(MapiContact objCont)
        {
            try
            {
                if (objCont == null || objCont.ElectronicAddresses == null) return string.Empty;

                MapiContactElectronicAddress fax = objCont.ElectronicAddresses.BusinessFax;
                if (fax == null) return string.Empty;
                var result = fax.FaxNumber;
                return result == null ? string.Empty : result;
            }
            catch
            {
                return string.Empty;
            }
        }
        /// <summary>
        /// Reads Title from ProfessionalInfo, returning an empty string when the contact, the info
        /// block or the title is missing.
        /// </summary>
        private static string GetJobTitle(MapiContact objCont)
        {
            try
            {
                if (objCont == null || objCont.ProfessionalInfo == null) return string.Empty;

                var title = objCont.ProfessionalInfo.Title;
                return title == null ? string.Empty : title;
            }
            catch
            {
                return string.Empty;
            }
        }
        /// <summary>
        /// Reads the business home page from PersonalInfo, not from ProfessionalInfo, with the same
        /// empty-string fallbacks as the other readers.
        /// </summary>
        private static string GetHomePage(MapiContact objCont)
        {
            try
            {
                if (objCont == null || objCont.PersonalInfo == null) return string.Empty;

                var page = objCont.PersonalInfo.BusinessHomePage;
                return page == null ? string.Empty : page;
            }
            catch
            {
                return string.Empty;
            }
        }
        /// <summary>
        /// Checks index against the row's cell count, so an out-of-range index gives an empty
        /// string instead of an exception. A non-null cell value is rendered with ToString.
        /// </summary>
        private static string GetCellText(DataGridViewRow row, int index)
        {
            try
            {
                if (row == null || index < 0 || index >= row.Cells.Count) return string.Empty;

                object val = row.Cells[index].Value;
                return val == null ? string.Empty : val.ToString();
            }
            catch
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Returns whether the document has the Ng() item and, as a side effect, sets the shared
        /// hasSecondaryMatch field to whether it has the NH() item. The field is reset to false
        /// first, so a true value from an earlier call never carries over. If the first HasItem
        /// call throws, the second check is skipped and both results stay false.
        /// </summary>
        private bool CheckDocumentFlags(NotesDocument objNoteDoc)
        {
            bool bRet = false;
            try
            {
                hasSecondaryMatch = false;

                try
                {
                    if (NotesDocumentHelper.HasItem(objNoteDoc, StringTable.Ng()))
                    {
                        bRet = true;
                    }

                    if (NotesDocumentHelper.HasItem(objNoteDoc, StringTable.NH()))
                    {
                        hasSecondaryMatch = true;
                    }
                }
                catch { }
            }
            catch { }
            return bRet;
        }

        /// <summary>
        /// Returns the text between the first startToken and the next endToken after it. Either
        /// token missing, or any null argument, gives an empty string. For json a[xy]b with tokens
        /// [ and ]: num becomes 1 and then 2, num2 is 4, and Substring(2, 2) gives xy. A start
        /// token that ends the string gives an empty string, because the check requires at least
        /// one character after it.
        /// </summary>
        private string ExtractBetween(string json, string startToken, string endToken)
        {
            string returnValue = string.Empty;
            if (json != null && startToken != null && endToken != null)
            {
                int num = json.IndexOf(startToken);
                if (num >= 0 && (num += startToken.Length) < json.Length)
                {
                    int num2 = json.IndexOf(endToken, num);
                    if (num2 >= 0)
                    {
                        returnValue = json.Substring(num, num2 - num);
                    }
                }
            }

            return returnValue;
        }
        /// <summary>
        /// Builds one markup fragment from the attributes of node's first child. A size, a value,
        /// an operator and an action type are each read with a StringTable default and joined
        /// between fixed StringTable pieces. Any exception outside the size parsing returns OJ()
        /// instead. This includes a null node, or a node with no children, which throws at the
        /// first attribute lookup after the size block.
        /// </summary>
        private string BuildStyledSpan(XmlNode node)
        {
            string fileContent;
            try
            {
                StringBuilder sb = new StringBuilder();
                // Only the first child is read; node's own attributes and any further children are
                // ignored.
                XmlNode inode = node.FirstChild;
                string condSize = StringTable.nz();
                try
                {
                    // The size has OA() stripped, is parsed and multiplied by 1.5, and Oa() is
                    // appended. Convert.ToInt32 on a double rounds to the nearest integer with
                    // ties going to even, so 11 gives 16.5 and then 16, while 13 gives 19.5 and
                    // then 20. If parsing fails, the inner catch keeps the default nz().
                    if (inode.Attributes[StringTable.LoadText471()] != null)
                        condSize = (Convert.ToInt32(Convert.ToInt32(inode.Attributes[StringTable.LoadText471()].Value.Replace(StringTable.OA(), string.Empty)) * 1.5)).ToString() + StringTable.Oa();
                }
                catch { }

                string condOp = string.Empty;
                if (inode.Attributes[StringTable.OB()] != null)
                    condOp = inode.Attributes[StringTable.OB()].Value;
                // The operator is compared lower-cased against three values, each mapped to a
                // fixed replacement. An unmatched operator passes through with its original
                // casing, and a missing attribute leaves it empty.
                if (condOp.ToLower() == StringTable.Ob())
                    condOp = StringTable.OC();
                else if (condOp.ToLower() == StringTable.Oc())
                    condOp = StringTable.OD();
                else if (condOp.ToLower() == StringTable.Od())
                    condOp = StringTable.OE();

                // Without the OF() attribute the default Oe() is used unwrapped; a present value
                // is wrapped between Of() and LoadText579().
                string condVal = StringTable.Oe();
                if (inode.Attributes[StringTable.OF()] != null)
                {
                    condVal = inode.Attributes[StringTable.OF()].Value;
                    condVal = StringTable.Of() + condVal + StringTable.LoadText579();
                }

                string actType = StringTable.OG();
                if (inode.Attributes[StringTable.Og()] != null)
                    actType = inode.Attributes[StringTable.Og()].Value;

                // An action type equal to OH(), compared case-insensitively, is mapped back to the
                // default OG().
                if (actType.ToLower() == StringTable.OH())
                    actType = StringTable.OG();

                // The pieces are joined in a fixed order: size, LoadText579(), value, operator,
                // OI(), action type and Oi().
                fileContent = StringTable.Oh() + condSize + StringTable.LoadText579() + condVal + condOp + StringTable.OI() + actType + StringTable.Oi();

            }
            catch { return StringTable.OJ(); }
            return fileContent;
        }
        /// <summary>
        /// Concatenates Oj() no times; a count of zero or below returns an empty string.
        /// </summary>
        public string getBR(int no)
        {
            var sb = new StringBuilder();
            for (int i = 0; i < no; i++)
            {
                sb.Append(StringTable.Oj());
            }
            return sb.ToString();
        }
        /// <summary>
        /// Splits the text at Environment.NewLine and, within each line, shortens runs of Oj(),
        /// checking run lengths from ten down to three and replacing each with two copies. Replace
        /// works left to right without overlap, so leftovers can join into a shorter run that a
        /// later check catches. A run of 12 becomes 2 copies plus 2 left over, and the 4-check then
        /// makes that 2. A run of 25 becomes 2, 2 and 5 adjacent copies, 9 in all, which the
        /// 9-check reduces to 2.
        /// </summary>
        public string getString(string TextBx)
        {
            string[] stringSeparators = new string[] { Environment.NewLine };

            // StringSplitOptions.None keeps empty entries, so blank lines in the input survive as
            // blank lines in the output.
            string[] lines = TextBx.Split(stringSeparators, StringSplitOptions.None);

            var sb = new System.Text.StringBuilder();
            foreach (var line in lines)
            {
                string tmpLine = line;
                if (tmpLine.Contains(getBR(10))) tmpLine = tmpLine.Replace(getBR(10), getBR(2));
                if (tmpLine.Contains(getBR(9))) tmpLine = tmpLine.Replace(getBR(9), getBR(2));
                if (tmpLine.Contains(getBR(8))) tmpLine = tmpLine.Replace(getBR(8), getBR(2));
                if (tmpLine.Contains(getBR(7))) tmpLine = tmpLine.Replace(getBR(7), getBR(2));
                if (tmpLine.Contains(getBR(6))) tmpLine = tmpLine.Replace(getBR(6), getBR(2));
                if (tmpLine.Contains(getBR(5))) tmpLine = tmpLine.Replace(getBR(5), getBR(2));
                if (tmpLine.Contains(getBR(4))) tmpLine = tmpLine.Replace(getBR(4), getBR(2));
                if (tmpLine.Contains(getBR(3))) tmpLine = tmpLine.Replace(getBR(3), getBR(2));
                if (tmpLine.Contains(getBR(2))) tmpLine = tmpLine.Replace(getBR(2), getBR(2));
                // AppendLine adds Environment.NewLine after every line, including the last, so the
                // result ends with a newline even when the input did not. A null argument throws
                // at Split, since nothing here catches it.
                sb.AppendLine(tmpLine);
            }
            return sb.ToString();
        }
    }
}

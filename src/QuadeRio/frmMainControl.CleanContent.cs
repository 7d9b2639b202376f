using System;
using Microsoft.Graph;
using Microsoft.Identity.Client;
using System.Windows.Forms;
using App.Strings;

namespace QuadeRio
{
    public partial class frmMainControl : Form
    {
        /// <summary>
        /// Rewrites the message text in place through one of two fixed, ordered lists of
        /// sequence-to-substitute pairs. The markers found in the text decide which list runs. Text
        /// that meets neither condition is returned as given.
        /// </summary>
        private void CleanContent(ref string ca)
        {
            // Because ca is passed by ref and every step assigns to it at once, an exception
            // partway through keeps the replacements already made and skips only the rest. The
            // empty catch swallows every exception, so the caller cannot tell whether the list ran
            // to the end. A null ca throws at the first IndexOf and comes back still null.
            try
            {
                // Each of the roughly hundred Replace calls per branch scans the whole string and
                // allocates a new one when it finds a match. Cost therefore grows with text length
                // times the number of pairs, which matters for large message bodies.
                if (ca.IndexOf(StringTable.CachedString981(), 0, StringComparison.OrdinalIgnoreCase) >= 0 || ca.IndexOf(StringTable.CachedString982(), 0, StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    // This check is case-sensitive and uses the current culture, unlike the two
                    // ordinal, case-insensitive checks above and the ordinal Replace calls below.
                    // A marker can therefore pass or fail here differently from how the same text
                    // would match in Replace. When either outer marker is found but this one is
                    // not, the text is returned untouched and the other branch is never tried.
                    if (ca.IndexOf(StringTable.CachedString983(), 0) >= 0)
                    {
                        // Each Replace runs on the output of the one before, so the order of this
                        // list is part of the rule. If one pair turns "ab" into "c" and a later
                        // pair turns "c" into "d", an "ab" in the input ends up as "d"; swapping
                        // the two leaves "c". String.Replace is ordinal, case-sensitive and
                        // non-overlapping, so replacing "aa" in "aaa" makes one substitution, not
                        // two. It throws when the searched value is null or empty, which ends the
                        // list at that line.
                        ca = ca.Replace(StringTable.CachedString984(), StringTable.CachedString419());
                        ca = ca.Replace(StringTable.CachedString985(), StringTable.CachedString986());
                        ca = ca.Replace(StringTable.CachedString987(), StringTable.CachedString988());
                        ca = ca.Replace(StringTable.CachedString989(), StringTable.CachedString990());
                        ca = ca.Replace(StringTable.CachedString991(), StringTable.CachedString992());
                        ca = ca.Replace(StringTable.CachedString993(), StringTable.CachedString994());
                        ca = ca.Replace(StringTable.CachedString995(), StringTable.CachedString996());
                        ca = ca.Replace(StringTable.CachedString997(), StringTable.CachedString998());
                        ca = ca.Replace(StringTable.CachedString999(), StringTable.CachedString1000());
                        ca = ca.Replace(StringTable.CachedString1001(), StringTable.CachedString1002());
                        ca = ca.Replace(StringTable.CachedString1003(), StringTable.CachedString1004());
                        ca = ca.Replace(StringTable.CachedString1005(), StringTable.CachedString1006());
                        ca = ca.Replace(StringTable.CachedString1007(), StringTable.CachedString1008());
                        ca = ca.Replace(StringTable.CachedString1009(), StringTable.CachedString419());
                        ca = ca.Replace(StringTable.CachedString1010(), StringTable.CachedString1011());
                        ca = ca.Replace(StringTable.CachedString1012(), StringTable.CachedString1013());
                        ca = ca.Replace(StringTable.CachedString1014(), StringTable.CachedString1015());
                        ca = ca.Replace(StringTable.CachedString1016(), StringTable.CachedString1017());
                        ca = ca.Replace(StringTable.CachedString1018(), StringTable.CachedString1019());
                        ca = ca.Replace(StringTable.CachedString1020(), StringTable.CachedString1021());
                        ca = ca.Replace(StringTable.CachedString1022(), StringTable.CachedString1023());
                        ca = ca.Replace(StringTable.CachedString1024(), StringTable.CachedString1025());
                        ca = ca.Replace(StringTable.CachedString1026(), StringTable.CachedString1027());
                        ca = ca.Replace(StringTable.CachedString1028(), StringTable.CachedString1029());
                        ca = ca.Replace(StringTable.CachedString1030(), StringTable.CachedString1031());
                        ca = ca.Replace(StringTable.CachedString1032(), StringTable.CachedString1033());
                        ca = ca.Replace(StringTable.CachedString1034(), StringTable.CachedString1035());
                        ca = ca.Replace(StringTable.CachedString1036(), StringTable.CachedString1037());
                        ca = ca.Replace(StringTable.CachedString1038(), StringTable.CachedString1039());
                        ca = ca.Replace(StringTable.CachedString1040(), StringTable.CachedString1041());
                        ca = ca.Replace(StringTable.CachedString1042(), StringTable.CachedString1043());
                        ca = ca.Replace(StringTable.CachedString1044(), StringTable.CachedString1045());
                        ca = ca.Replace(StringTable.CachedString1046(), StringTable.CachedString1047());
                        ca = ca.Replace(StringTable.CachedString1048(), StringTable.CachedString1049());
                        ca = ca.Replace(StringTable.CachedString1050(), StringTable.CachedString1051());
                        ca = ca.Replace(StringTable.CachedString1052(), StringTable.CachedString1053());
                        ca = ca.Replace(StringTable.CachedString1054(), StringTable.CachedString1055());
                        ca = ca.Replace(StringTable.CachedString1056(), StringTable.CachedString1057());
                        ca = ca.Replace(StringTable.CachedString1058(), StringTable.CachedString1059());
                        ca = ca.Replace(StringTable.CachedString1060(), StringTable.CachedString1061());
                        ca = ca.Replace(StringTable.CachedString1062(), StringTable.CachedString1063());
                        ca = ca.Replace(StringTable.CachedString1064(), StringTable.CachedString1065());
                        ca = ca.Replace(StringTable.CachedString1066(), StringTable.CachedString1067());
                        ca = ca.Replace(StringTable.CachedString1068(), StringTable.CachedString1069());
                        ca = ca.Replace(StringTable.CachedString1070(), StringTable.CachedString1071());
                        ca = ca.Replace(StringTable.CachedString1072(), StringTable.CachedString1073());
                        ca = ca.Replace(StringTable.CachedString1074(), StringTable.CachedString1075());
                        ca = ca.Replace(StringTable.CachedString1076(), StringTable.CachedString1077());
                        ca = ca.Replace(StringTable.CachedString1078(), StringTable.CachedString1079());
                        ca = ca.Replace(StringTable.CachedString1080(), StringTable.CachedString1081());
                        ca = ca.Replace(StringTable.CachedString1082(), StringTable.CachedString1083());
                        ca = ca.Replace(StringTable.CachedString1084(), StringTable.CachedString1085());
                        ca = ca.Replace(StringTable.CachedString1086(), StringTable.CachedString1087());
                        ca = ca.Replace(StringTable.CachedString1088(), StringTable.CachedString1089());
                        ca = ca.Replace(StringTable.CachedString1090(), StringTable.CachedString1091());
                        ca = ca.Replace(StringTable.CachedString1092(), StringTable.CachedString419());
                        ca = ca.Replace(StringTable.CachedString1093(), StringTable.CachedString1094());
                        ca = ca.Replace(StringTable.CachedString1095(), StringTable.CachedString1096());
                        ca = ca.Replace(StringTable.CachedString1097(), StringTable.CachedString1098());
                        ca = ca.Replace(StringTable.CachedString1099(), StringTable.CachedString1100());
                        ca = ca.Replace(StringTable.CachedString1101(), StringTable.CachedString1102());
                        ca = ca.Replace(StringTable.CachedString1103(), StringTable.CachedString1104());
                        ca = ca.Replace(StringTable.CachedString1105(), StringTable.CachedString1106());
                        ca = ca.Replace(StringTable.CachedString1107(), StringTable.CachedString1108());
                        ca = ca.Replace(StringTable.CachedString1109(), StringTable.CachedString1110());
                        ca = ca.Replace(StringTable.CachedString1111(), StringTable.CachedString1112());
                        ca = ca.Replace(StringTable.CachedString1113(), StringTable.CachedString1114());
                        ca = ca.Replace(StringTable.CachedString1115(), StringTable.CachedString1116());
                        ca = ca.Replace(StringTable.CachedString1117(), StringTable.CachedString1118());
                        ca = ca.Replace(StringTable.CachedString1119(), StringTable.CachedString1120());
                        ca = ca.Replace(StringTable.CachedString1121(), StringTable.CachedString1122());
                        ca = ca.Replace(StringTable.CachedString1123(), StringTable.CachedString1124());
                        ca = ca.Replace(StringTable.CachedString1125(), StringTable.CachedString1126());
                        ca = ca.Replace(StringTable.CachedString1127(), StringTable.CachedString1128());
                        ca = ca.Replace(StringTable.CachedString1129(), StringTable.CachedString1130());
                        ca = ca.Replace(StringTable.CachedString1131(), StringTable.CachedString1132());
                        ca = ca.Replace(StringTable.CachedString1133(), StringTable.CachedString1134());
                        ca = ca.Replace(StringTable.CachedString1135(), StringTable.CachedString1136());
                        ca = ca.Replace(StringTable.CachedString1137(), StringTable.CachedString1138());
                        ca = ca.Replace(StringTable.CachedString1139(), StringTable.CachedString1140());
                        ca = ca.Replace(StringTable.CachedString1141(), StringTable.CachedString1142());
                        ca = ca.Replace(StringTable.CachedString1143(), StringTable.CachedString1144());
                        ca = ca.Replace(StringTable.CachedString1145(), StringTable.CachedString1146());
                        ca = ca.Replace(StringTable.CachedString1147(), StringTable.CachedString1148());
                        ca = ca.Replace(StringTable.CachedString1149(), StringTable.CachedString1150());
                        ca = ca.Replace(StringTable.CachedString1151(), StringTable.CachedString1152());
                        ca = ca.Replace(StringTable.CachedString1153(), StringTable.CachedString1154());
                        ca = ca.Replace(StringTable.CachedString1155(), StringTable.CachedString1156());
                        ca = ca.Replace(StringTable.CachedString1157(), StringTable.CachedString1158());
                        ca = ca.Replace(StringTable.CachedString1159(), StringTable.CachedString1160());
                        ca = ca.Replace(StringTable.CachedString1161(), StringTable.CachedString1162());
                        ca = ca.Replace(StringTable.CachedString1163(), StringTable.CachedString1164());
                        ca = ca.Replace(StringTable.CachedString1165(), StringTable.CachedString1166());
                        ca = ca.Replace(StringTable.CachedString1167(), StringTable.CachedString1168());
                        ca = ca.Replace(StringTable.CachedString1169(), StringTable.CachedString1170());
                        ca = ca.Replace(StringTable.CachedString1171(), StringTable.CachedString1172());
                        ca = ca.Replace(StringTable.CachedString1173(), StringTable.CachedString1174());
                        ca = ca.Replace(StringTable.CachedString1175(), StringTable.CachedString1176());
                        ca = ca.Replace(StringTable.CachedString1177(), StringTable.CachedString1178());
                        ca = ca.Replace(StringTable.CachedString1179(), StringTable.CachedString1180());
                        ca = ca.Replace(StringTable.CachedString1181(), StringTable.CachedString419());
                        // ShortString is searched for here, while the other branch writes it as a
                        // substitute, so the two branches use it in opposite roles. Any pair after
                        // this one that produced ShortString would escape this step.
                        ca = ca.Replace(StringTable.ShortString(), StringTable.CachedString419());
                        // This pair runs last in its branch, so nothing in this list processes its
                        // substitute again.
                        ca = ca.Replace(StringTable.LoadText583(), StringTable.CachedString82());
                    }
                }
                else if (ca.IndexOf(StringTable.CachedString1182(), 0) > 0)
                {
                    // This branch runs only when neither of the first two markers is present and
                    // its own marker starts after the first character. A match at index 0 gives
                    // IndexOf a result of 0, which fails the test, so text that begins with the
                    // marker is left as is. Like the inner check of the first branch, this test is
                    // culture-sensitive.
                    ca = ca.Replace(StringTable.CachedString1183(), StringTable.ShortString());
                    // From here on most substitutes are the same table entries the first branch
                    // writes. Editing one of those entries changes the output of both branches, so
                    // the two lists have to be kept in step.
                    ca = ca.Replace(StringTable.CachedString1184(), StringTable.CachedString1081());
                    ca = ca.Replace(StringTable.CachedString1185(), StringTable.CachedString1083());
                    ca = ca.Replace(StringTable.CachedString1186(), StringTable.CachedString1085());
                    ca = ca.Replace(StringTable.CachedString1187(), StringTable.CachedString1087());
                    ca = ca.Replace(StringTable.CachedString1188(), StringTable.CachedString1089());
                    ca = ca.Replace(StringTable.CachedString1189(), StringTable.CachedString1091());
                    ca = ca.Replace(StringTable.CachedString1190(), StringTable.CachedString1094());
                    ca = ca.Replace(StringTable.CachedString1191(), StringTable.CachedString1096());
                    ca = ca.Replace(StringTable.CachedString1192(), StringTable.CachedString1098());
                    ca = ca.Replace(StringTable.CachedString1193(), StringTable.CachedString1100());
                    ca = ca.Replace(StringTable.CachedString1194(), StringTable.CachedString1102());
                    ca = ca.Replace(StringTable.CachedString1195(), StringTable.CachedString419());
                    ca = ca.Replace(StringTable.CachedString1196(), StringTable.CachedString1110());
                    ca = ca.Replace(StringTable.CachedString1197(), StringTable.CachedString1112());
                    ca = ca.Replace(StringTable.CachedString1198(), StringTable.CachedString1114());
                    ca = ca.Replace(StringTable.CachedString1199(), StringTable.CachedString1116());
                    ca = ca.Replace(StringTable.CachedString1200(), StringTable.CachedString1118());
                    ca = ca.Replace(StringTable.CachedString1201(), StringTable.CachedString1120());
                    ca = ca.Replace(StringTable.CachedString1202(), StringTable.CachedString419());
                    ca = ca.Replace(StringTable.CachedString1203(), StringTable.CachedString1124());
                    ca = ca.Replace(StringTable.CachedString1204(), StringTable.CachedString1126());
                    ca = ca.Replace(StringTable.CachedString1205(), StringTable.CachedString1117());
                    ca = ca.Replace(StringTable.CachedString1206(), StringTable.CachedString1128());
                    ca = ca.Replace(StringTable.CachedString1207(), StringTable.CachedString1130());
                    ca = ca.Replace(StringTable.CachedString1208(), StringTable.CachedString1132());
                    ca = ca.Replace(StringTable.CachedString1209(), StringTable.CachedString1134());
                    ca = ca.Replace(StringTable.CachedString1210(), StringTable.CachedString1136());
                    ca = ca.Replace(StringTable.CachedString1211(), StringTable.CachedString1138());
                    ca = ca.Replace(StringTable.CachedString1212(), StringTable.CachedString1140());
                    ca = ca.Replace(StringTable.CachedString1213(), StringTable.ShortString());
                    ca = ca.Replace(StringTable.CachedString1214(), StringTable.CachedString1144());
                    ca = ca.Replace(StringTable.CachedString1215(), StringTable.CachedString1146());
                    ca = ca.Replace(StringTable.CachedString1216(), StringTable.CachedString1148());
                    ca = ca.Replace(StringTable.CachedString1217(), StringTable.CachedString1150());
                    ca = ca.Replace(StringTable.CachedString1218(), StringTable.CachedString1152());
                    ca = ca.Replace(StringTable.CachedString1219(), StringTable.CachedString1154());
                    ca = ca.Replace(StringTable.CachedString1220(), StringTable.CachedString419());
                    ca = ca.Replace(StringTable.CachedString1221(), StringTable.CachedString1158());
                    ca = ca.Replace(StringTable.CachedString1222(), StringTable.CachedString1160());
                    ca = ca.Replace(StringTable.CachedString1223(), StringTable.CachedString1162());
                    ca = ca.Replace(StringTable.CachedString1224(), StringTable.CachedString1164());
                    ca = ca.Replace(StringTable.CachedString1225(), StringTable.CachedString1166());
                    ca = ca.Replace(StringTable.CachedString1226(), StringTable.CachedString1172());
                    // Many sequences in this branch map to CachedString419, which the first branch
                    // also writes. A change to that one entry alters the result of every line that
                    // uses it in both lists.
                    ca = ca.Replace(StringTable.CachedString1227(), StringTable.CachedString419());
                    ca = ca.Replace(StringTable.CachedString1228(), StringTable.CachedString419());
                    ca = ca.Replace(StringTable.CachedString1229(), StringTable.CachedString419());
                    ca = ca.Replace(StringTable.CachedString1230(), StringTable.CachedString419());
                    ca = ca.Replace(StringTable.CachedString1231(), StringTable.CachedString419());
                    ca = ca.Replace(StringTable.CachedString1232(), StringTable.CachedString419());
                    ca = ca.Replace(StringTable.CachedString1233(), StringTable.CachedString419());
                    ca = ca.Replace(StringTable.CachedString1234(), StringTable.CachedString1004());
                    ca = ca.Replace(StringTable.CachedString1235(), StringTable.CachedString419());
                    ca = ca.Replace(StringTable.CachedString1236(), StringTable.CachedString419());
                    ca = ca.Replace(StringTable.CachedString1237(), StringTable.CachedString224());
                    ca = ca.Replace(StringTable.CachedString1238(), StringTable.CachedString419());
                    ca = ca.Replace(StringTable.CachedString1239(), StringTable.CachedString419());
                    ca = ca.Replace(StringTable.CachedString1240(), StringTable.CachedString419());
                    ca = ca.Replace(StringTable.CachedString1241(), StringTable.CachedString419());
                    ca = ca.Replace(StringTable.CachedString1242(), StringTable.CachedString419());
                    ca = ca.Replace(StringTable.CachedString1243(), StringTable.CachedString419());
                    ca = ca.Replace(StringTable.CachedString1244(), StringTable.CachedString419());
                    ca = ca.Replace(StringTable.CachedString1245(), StringTable.CachedString419());
                    ca = ca.Replace(StringTable.CachedString1246(), StringTable.CachedString419());
                    ca = ca.Replace(StringTable.CachedString1247(), StringTable.CachedString1035());
                    ca = ca.Replace(StringTable.CachedString1248(), StringTable.CachedString419());
                    ca = ca.Replace(StringTable.CachedString1249(), StringTable.CachedString419());
                    ca = ca.Replace(StringTable.CachedString1250(), StringTable.CachedString419());
                    ca = ca.Replace(StringTable.GetString1251(), StringTable.GetString1252());
                    ca = ca.Replace(StringTable.GetString1253(), StringTable.CachedString136());
                    ca = ca.Replace(StringTable.GetString1254(), StringTable.GetString1255());
                    ca = ca.Replace(StringTable.GetString1256(), StringTable.GetString1257());
                    ca = ca.Replace(StringTable.GetString1258(), StringTable.LoadText583());
                    ca = ca.Replace(StringTable.GetString1259(), StringTable.GetString1260());
                    ca = ca.Replace(StringTable.GetString1261(), StringTable.GetString1262());
                    ca = ca.Replace(StringTable.GetString1263(), StringTable.CachedString155());
                    ca = ca.Replace(StringTable.GetString1264(), StringTable.GetString1265());
                    ca = ca.Replace(StringTable.GetString1266(), StringTable.GetString1267());
                    ca = ca.Replace(StringTable.GetString1268(), StringTable.GetString1269());
                    // The substitute written here is the marker that selects this branch. The
                    // markers are tested only once, before any replacement, so text changed here
                    // is not re-routed within this call. A second call on the result can take a
                    // path the first call did not.
                    ca = ca.Replace(StringTable.GetString1270(), StringTable.CachedString1182());
                    ca = ca.Replace(StringTable.GetString1271(), StringTable.GetString1272());
                    ca = ca.Replace(StringTable.GetString1273(), StringTable.LoadText579());
                    ca = ca.Replace(StringTable.GetString1274(), StringTable.GetString1275());
                    // The substitute here is the inner marker the first branch requires. Output of
                    // this branch can therefore meet that branch's condition if it is cleaned
                    // again.
                    ca = ca.Replace(StringTable.GetString1276(), StringTable.CachedString983());
                    ca = ca.Replace(StringTable.GetString1277(), StringTable.GetString1278());
                    ca = ca.Replace(StringTable.GetString1279(), StringTable.GetString1280());
                    ca = ca.Replace(StringTable.GetString1281(), StringTable.GetString1282());
                    ca = ca.Replace(StringTable.GetString1283(), StringTable.GetString1284());
                    ca = ca.Replace(StringTable.GetString1285(), StringTable.CachedString419());
                    ca = ca.Replace(StringTable.GetString1286(), StringTable.GetString1287());
                    ca = ca.Replace(StringTable.GetString1288(), StringTable.GetString1289());
                    ca = ca.Replace(StringTable.GetString1290(), StringTable.CachedString1049());
                    ca = ca.Replace(StringTable.GetString1291(), StringTable.GetString1292());
                    ca = ca.Replace(StringTable.GetString1293(), StringTable.GetString1294());
                    ca = ca.Replace(StringTable.GetString1295(), StringTable.GetString1296());
                    ca = ca.Replace(StringTable.GetString1297(), StringTable.GetString1298());
                    ca = ca.Replace(StringTable.GetString1299(), StringTable.GetString1300());
                    ca = ca.Replace(StringTable.GetString1301(), StringTable.CachedString1073());
                    // This repeats a pair used earlier in this branch. Because it runs after the
                    // replacements in between, it also catches any occurrence those produced.
                    // Removing it changes the output only if one of them can produce this
                    // sequence.
                    ca = ca.Replace(StringTable.CachedString1210(), StringTable.CachedString1136());
                    ca = ca.Replace(StringTable.GetString1302(), StringTable.GetString1303());
                    ca = ca.Replace(StringTable.GetString1304(), StringTable.GetString1305());
                    ca = ca.Replace(StringTable.GetString1306(), StringTable.GetString1307());
                    ca = ca.Replace(StringTable.GetString1308(), StringTable.GetString1309());
                    ca = ca.Replace(StringTable.GetString1310(), StringTable.GetString1311());
                    ca = ca.Replace(StringTable.GetString1312(), StringTable.GetString1313());
                    ca = ca.Replace(StringTable.GetString1314(), StringTable.GetString1315());
                    ca = ca.Replace(StringTable.GetString1316(), StringTable.GetString1317());
                    ca = ca.Replace(StringTable.GetString1318(), StringTable.GetString1319());
                    ca = ca.Replace(StringTable.GetString1320(), StringTable.GetString1321());
                    ca = ca.Replace(StringTable.GetString1322(), StringTable.CachedString1104());
                    ca = ca.Replace(StringTable.GetString1323(), StringTable.GetString1324());
                    // This repeats an earlier pair in this branch. The same rule applies: it only
                    // matters for occurrences created by the lines between the two.
                    ca = ca.Replace(StringTable.GetString1286(), StringTable.GetString1287());
                }
            }
            catch
            {
            }
        }
    }
}

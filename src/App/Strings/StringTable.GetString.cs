/*
 * Gives each string id from 1251 to 1647 a static accessor that reads StringCache at that id and,
 * only when the slot holds null, calls ReadString with the same id, a start and a length. The
 * calls chain: each second argument is the previous call's second plus third argument. The 397
 * calls therefore split one run, from 23643 up to 31888, into adjacent pieces that do not overlap,
 * each at least one unit long. None of the accessors writes to StringCache, so whether a repeated
 * call is answered from the cache depends on ReadString or other members of the partial class. No
 * accessor relies on another having run first; they share only StringCache and ReadString.
 */
namespace App.Strings
{
    internal partial class StringTable
    {
        /// <summary>
        /// StringCache[1251] is read on every call, and any non-null value there, wherever it came
        /// from, is returned unchanged without calling ReadString. Only a null slot sends control
        /// to ReadString with id 1251, start 23643 and length 5, and whatever ReadString returns,
        /// null included, becomes this call's result.
        /// </summary>
        public static string GetString1251() => StringCache[1251] ?? ReadString(1251, 23643, 5);

        /// <summary>
        /// Every accessor here keeps the same rule: the id matches the method name and the cache
        /// index, and the start is the previous start plus the previous length. Here 23643 + 5 =
        /// 23648. With length 1 this piece covers only 23648, so GetString1253 begins at 23649.
        /// </summary>
        public static string GetString1252() => StringCache[1252] ?? ReadString(1252, 23648, 1);

        /// <summary>
        /// Starts are written as literals rather than computed from the line above. Changing one
        /// length therefore means moving every later start by the same amount. Lengthening this
        /// piece from 5 to 6 would push GetString1254 from 23654 to 23655 and shift each start
        /// after it by one.
        /// </summary>
        public static string GetString1253() => StringCache[1253] ?? ReadString(1253, 23649, 5);

        /// <summary>
        /// The accessor takes no lock between reading the slot and calling ReadString. Two threads
        /// that both find StringCache[1254] null can each call ReadString(1254, 23654, 5), and any
        /// storing of the result happens outside these accessors.
        /// </summary>
        public static string GetString1254() => StringCache[1254] ?? ReadString(1254, 23654, 5);

        /// <summary>
        /// A length of 1 is the smallest used anywhere here, and no accessor passes zero, so every
        /// id owns at least one unit of the run; GetString1255 owns only 23659.
        /// </summary>
        public static string GetString1255() => StringCache[1255] ?? ReadString(1255, 23659, 1);

        public static string GetString1256() => StringCache[1256] ?? ReadString(1256, 23660, 5);

        public static string GetString1257() => StringCache[1257] ?? ReadString(1257, 23665, 1);

        public static string GetString1258() => StringCache[1258] ?? ReadString(1258, 23666, 5);

        public static string GetString1259() => StringCache[1259] ?? ReadString(1259, 23671, 5);

        /// <summary>
        /// First length-2 piece: it covers 23676 and 23677, leaving 23678 for GetString1261.
        /// Through GetString1324 every length is 1, 2 or 5, so no early piece spans more than five
        /// units.
        /// </summary>
        public static string GetString1260() => StringCache[1260] ?? ReadString(1260, 23676, 2);

        public static string GetString1261() => StringCache[1261] ?? ReadString(1261, 23678, 5);

        public static string GetString1262() => StringCache[1262] ?? ReadString(1262, 23683, 1);

        public static string GetString1263() => StringCache[1263] ?? ReadString(1263, 23684, 5);

        public static string GetString1264() => StringCache[1264] ?? ReadString(1264, 23689, 5);

        public static string GetString1265() => StringCache[1265] ?? ReadString(1265, 23694, 1);

        public static string GetString1266() => StringCache[1266] ?? ReadString(1266, 23695, 5);

        public static string GetString1267() => StringCache[1267] ?? ReadString(1267, 23700, 1);

        public static string GetString1268() => StringCache[1268] ?? ReadString(1268, 23701, 5);

        public static string GetString1269() => StringCache[1269] ?? ReadString(1269, 23706, 1);

        public static string GetString1270() => StringCache[1270] ?? ReadString(1270, 23707, 5);

        public static string GetString1271() => StringCache[1271] ?? ReadString(1271, 23712, 5);

        public static string GetString1272() => StringCache[1272] ?? ReadString(1272, 23717, 1);

        public static string GetString1273() => StringCache[1273] ?? ReadString(1273, 23718, 5);

        public static string GetString1274() => StringCache[1274] ?? ReadString(1274, 23723, 5);

        public static string GetString1275() => StringCache[1275] ?? ReadString(1275, 23728, 1);

        public static string GetString1276() => StringCache[1276] ?? ReadString(1276, 23729, 5);

        public static string GetString1277() => StringCache[1277] ?? ReadString(1277, 23734, 5);

        public static string GetString1278() => StringCache[1278] ?? ReadString(1278, 23739, 1);

        public static string GetString1279() => StringCache[1279] ?? ReadString(1279, 23740, 5);

        public static string GetString1280() => StringCache[1280] ?? ReadString(1280, 23745, 1);

        public static string GetString1281() => StringCache[1281] ?? ReadString(1281, 23746, 5);

        public static string GetString1282() => StringCache[1282] ?? ReadString(1282, 23751, 1);

        public static string GetString1283() => StringCache[1283] ?? ReadString(1283, 23752, 5);

        public static string GetString1284() => StringCache[1284] ?? ReadString(1284, 23757, 1);

        public static string GetString1285() => StringCache[1285] ?? ReadString(1285, 23758, 5);

        public static string GetString1286() => StringCache[1286] ?? ReadString(1286, 23763, 5);

        /// <summary>
        /// From here through GetString1324 only lengths 2 and 5 occur. Traced: 23768 + 2 = 23770
        /// for GetString1288, then 23770 + 5 = 23775 for GetString1289.
        /// </summary>
        public static string GetString1287() => StringCache[1287] ?? ReadString(1287, 23768, 2);

        public static string GetString1288() => StringCache[1288] ?? ReadString(1288, 23770, 5);

        public static string GetString1289() => StringCache[1289] ?? ReadString(1289, 23775, 2);

        public static string GetString1290() => StringCache[1290] ?? ReadString(1290, 23777, 5);

        public static string GetString1291() => StringCache[1291] ?? ReadString(1291, 23782, 5);

        public static string GetString1292() => StringCache[1292] ?? ReadString(1292, 23787, 2);

        public static string GetString1293() => StringCache[1293] ?? ReadString(1293, 23789, 5);

        public static string GetString1294() => StringCache[1294] ?? ReadString(1294, 23794, 2);

        public static string GetString1295() => StringCache[1295] ?? ReadString(1295, 23796, 5);

        public static string GetString1296() => StringCache[1296] ?? ReadString(1296, 23801, 2);

        public static string GetString1297() => StringCache[1297] ?? ReadString(1297, 23803, 5);

        public static string GetString1298() => StringCache[1298] ?? ReadString(1298, 23808, 2);

        public static string GetString1299() => StringCache[1299] ?? ReadString(1299, 23810, 5);

        public static string GetString1300() => StringCache[1300] ?? ReadString(1300, 23815, 2);

        public static string GetString1301() => StringCache[1301] ?? ReadString(1301, 23817, 5);

        /// <summary>
        /// Two 5-unit pieces in a row, GetString1301 at 23817 and this one at 23822, still chain
        /// correctly because each start was written for the real length before it: 23822 + 5 =
        /// 23827.
        /// </summary>
        public static string GetString1302() => StringCache[1302] ?? ReadString(1302, 23822, 5);

        public static string GetString1303() => StringCache[1303] ?? ReadString(1303, 23827, 2);

        public static string GetString1304() => StringCache[1304] ?? ReadString(1304, 23829, 5);

        public static string GetString1305() => StringCache[1305] ?? ReadString(1305, 23834, 2);

        public static string GetString1306() => StringCache[1306] ?? ReadString(1306, 23836, 5);

        public static string GetString1307() => StringCache[1307] ?? ReadString(1307, 23841, 2);

        public static string GetString1308() => StringCache[1308] ?? ReadString(1308, 23843, 5);

        public static string GetString1309() => StringCache[1309] ?? ReadString(1309, 23848, 2);

        public static string GetString1310() => StringCache[1310] ?? ReadString(1310, 23850, 5);

        public static string GetString1311() => StringCache[1311] ?? ReadString(1311, 23855, 2);

        public static string GetString1312() => StringCache[1312] ?? ReadString(1312, 23857, 5);

        public static string GetString1313() => StringCache[1313] ?? ReadString(1313, 23862, 2);

        public static string GetString1314() => StringCache[1314] ?? ReadString(1314, 23864, 5);

        public static string GetString1315() => StringCache[1315] ?? ReadString(1315, 23869, 2);

        public static string GetString1316() => StringCache[1316] ?? ReadString(1316, 23871, 5);

        public static string GetString1317() => StringCache[1317] ?? ReadString(1317, 23876, 2);

        public static string GetString1318() => StringCache[1318] ?? ReadString(1318, 23878, 5);

        public static string GetString1319() => StringCache[1319] ?? ReadString(1319, 23883, 2);

        public static string GetString1320() => StringCache[1320] ?? ReadString(1320, 23885, 5);

        public static string GetString1321() => StringCache[1321] ?? ReadString(1321, 23890, 2);

        public static string GetString1322() => StringCache[1322] ?? ReadString(1322, 23892, 5);

        public static string GetString1323() => StringCache[1323] ?? ReadString(1323, 23897, 5);

        /// <summary>
        /// GetString1324 closes the stretch of short lengths by covering 23902 and 23903, so
        /// GetString1325 at 23904 is the first piece of length 8.
        /// </summary>
        public static string GetString1324() => StringCache[1324] ?? ReadString(1324, 23902, 2);

        public static string GetString1325() => StringCache[1325] ?? ReadString(1325, 23904, 8);

        /// <summary>
        /// Traced: 23912 + 10 = 23922 for GetString1327, then 23922 + 11 = 23933 for GetString1328.
        /// </summary>
        public static string GetString1326() => StringCache[1326] ?? ReadString(1326, 23912, 10);

        public static string GetString1327() => StringCache[1327] ?? ReadString(1327, 23922, 11);

        public static string GetString1328() => StringCache[1328] ?? ReadString(1328, 23933, 2);

        /// <summary>
        /// 18 units from 23935 reach 23952, and the next start, 23953, was set to match. The length
        /// given here and the start given below must change together.
        /// </summary>
        public static string GetString1329() => StringCache[1329] ?? ReadString(1329, 23935, 18);

        public static string GetString1330() => StringCache[1330] ?? ReadString(1330, 23953, 3);

        /// <summary>
        /// Two 2-unit pieces at 23956 and 23958 sit between the 3-unit piece at 23953 and the
        /// 9-unit piece at 23960.
        /// </summary>
        public static string GetString1331() => StringCache[1331] ?? ReadString(1331, 23956, 2);

        public static string GetString1332() => StringCache[1332] ?? ReadString(1332, 23958, 2);

        public static string GetString1333() => StringCache[1333] ?? ReadString(1333, 23960, 9);

        public static string GetString1334() => StringCache[1334] ?? ReadString(1334, 23969, 7);

        public static string GetString1335() => StringCache[1335] ?? ReadString(1335, 23976, 5);

        /// <summary>
        /// Traced: 23981 + 14 = 23995 for GetString1337, then 23995 + 12 = 24007 for GetString1338.
        /// </summary>
        public static string GetString1336() => StringCache[1336] ?? ReadString(1336, 23981, 14);

        public static string GetString1337() => StringCache[1337] ?? ReadString(1337, 23995, 12);

        public static string GetString1338() => StringCache[1338] ?? ReadString(1338, 24007, 4);

        public static string GetString1339() => StringCache[1339] ?? ReadString(1339, 24011, 3);

        public static string GetString1340() => StringCache[1340] ?? ReadString(1340, 24014, 3);

        public static string GetString1341() => StringCache[1341] ?? ReadString(1341, 24017, 3);

        public static string GetString1342() => StringCache[1342] ?? ReadString(1342, 24020, 6);

        /// <summary>
        /// Thirteen 3-unit pieces, GetString1343 through GetString1355, step from 24026 to 24062 in
        /// threes. The last ends at 24064, so GetString1356 starts at 24065. Only GetString1342,
        /// with length 6, separates them from the three 3-unit pieces at 24011, 24014 and 24017.
        /// </summary>
        public static string GetString1343() => StringCache[1343] ?? ReadString(1343, 24026, 3);

        public static string GetString1344() => StringCache[1344] ?? ReadString(1344, 24029, 3);

        public static string GetString1345() => StringCache[1345] ?? ReadString(1345, 24032, 3);

        public static string GetString1346() => StringCache[1346] ?? ReadString(1346, 24035, 3);

        public static string GetString1347() => StringCache[1347] ?? ReadString(1347, 24038, 3);

        public static string GetString1348() => StringCache[1348] ?? ReadString(1348, 24041, 3);

        public static string GetString1349() => StringCache[1349] ?? ReadString(1349, 24044, 3);

        public static string GetString1350() => StringCache[1350] ?? ReadString(1350, 24047, 3);

        public static string GetString1351() => StringCache[1351] ?? ReadString(1351, 24050, 3);

        public static string GetString1352() => StringCache[1352] ?? ReadString(1352, 24053, 3);

        public static string GetString1353() => StringCache[1353] ?? ReadString(1353, 24056, 3);

        public static string GetString1354() => StringCache[1354] ?? ReadString(1354, 24059, 3);

        public static string GetString1355() => StringCache[1355] ?? ReadString(1355, 24062, 3);

        public static string GetString1356() => StringCache[1356] ?? ReadString(1356, 24065, 5);

        public static string GetString1357() => StringCache[1357] ?? ReadString(1357, 24070, 3);

        public static string GetString1358() => StringCache[1358] ?? ReadString(1358, 24073, 5);

        /// <summary>
        /// 9 units: 24078 + 9 = 24087 for GetString1360.
        /// </summary>
        public static string GetString1359() => StringCache[1359] ?? ReadString(1359, 24078, 9);

        public static string GetString1360() => StringCache[1360] ?? ReadString(1360, 24087, 3);

        public static string GetString1361() => StringCache[1361] ?? ReadString(1361, 24090, 3);

        public static string GetString1362() => StringCache[1362] ?? ReadString(1362, 24093, 3);

        public static string GetString1363() => StringCache[1363] ?? ReadString(1363, 24096, 4);

        public static string GetString1364() => StringCache[1364] ?? ReadString(1364, 24100, 3);

        /// <summary>
        /// From here lengths grow to 12, 18, 47, 156 and 188, so ids 1365 to 1369 together span
        /// 24103 to 24523, 421 units.
        /// </summary>
        public static string GetString1365() => StringCache[1365] ?? ReadString(1365, 24103, 12);

        public static string GetString1366() => StringCache[1366] ?? ReadString(1366, 24115, 18);

        public static string GetString1367() => StringCache[1367] ?? ReadString(1367, 24133, 47);

        /// <summary>
        /// 156 units: 24180 + 156 = 24336. Long and short pieces share one run and follow the same
        /// start-plus-length rule, and nothing in the accessor treats a long piece differently.
        /// </summary>
        public static string GetString1368() => StringCache[1368] ?? ReadString(1368, 24180, 156);

        /// <summary>
        /// 188 is the longest length among ids 1251 to 1400; 24336 + 188 = 24524 is where
        /// GetString1370 begins.
        /// </summary>
        public static string GetString1369() => StringCache[1369] ?? ReadString(1369, 24336, 188);

        public static string GetString1370() => StringCache[1370] ?? ReadString(1370, 24524, 31);

        public static string GetString1371() => StringCache[1371] ?? ReadString(1371, 24555, 30);

        public static string GetString1372() => StringCache[1372] ?? ReadString(1372, 24585, 17);

        public static string GetString1373() => StringCache[1373] ?? ReadString(1373, 24602, 29);

        public static string GetString1374() => StringCache[1374] ?? ReadString(1374, 24631, 12);

        public static string GetString1375() => StringCache[1375] ?? ReadString(1375, 24643, 6);

        public static string GetString1376() => StringCache[1376] ?? ReadString(1376, 24649, 26);

        public static string GetString1377() => StringCache[1377] ?? ReadString(1377, 24675, 10);

        public static string GetString1378() => StringCache[1378] ?? ReadString(1378, 24685, 56);

        /// <summary>
        /// 112 units from 24741 end at 24852, so GetString1380 starts at 24853.
        /// </summary>
        public static string GetString1379() => StringCache[1379] ?? ReadString(1379, 24741, 112);

        public static string GetString1380() => StringCache[1380] ?? ReadString(1380, 24853, 11);

        public static string GetString1381() => StringCache[1381] ?? ReadString(1381, 24864, 7);

        public static string GetString1382() => StringCache[1382] ?? ReadString(1382, 24871, 9);

        public static string GetString1383() => StringCache[1383] ?? ReadString(1383, 24880, 12);

        public static string GetString1384() => StringCache[1384] ?? ReadString(1384, 24892, 8);

        public static string GetString1385() => StringCache[1385] ?? ReadString(1385, 24900, 8);

        public static string GetString1386() => StringCache[1386] ?? ReadString(1386, 24908, 20);

        /// <summary>
        /// Six 6-unit pieces, GetString1387 to GetString1392, start at 24928, 24934, 24940, 24946,
        /// 24952 and 24958. Together they cover 36 units and end just before GetString1393 at
        /// 24964.
        /// </summary>
        public static string GetString1387() => StringCache[1387] ?? ReadString(1387, 24928, 6);

        public static string GetString1388() => StringCache[1388] ?? ReadString(1388, 24934, 6);

        public static string GetString1389() => StringCache[1389] ?? ReadString(1389, 24940, 6);

        public static string GetString1390() => StringCache[1390] ?? ReadString(1390, 24946, 6);

        public static string GetString1391() => StringCache[1391] ?? ReadString(1391, 24952, 6);

        public static string GetString1392() => StringCache[1392] ?? ReadString(1392, 24958, 6);

        /// <summary>
        /// Two 14s then two 7s: 24964, 24978, 24992, 24999, and the next start 25006.
        /// </summary>
        public static string GetString1393() => StringCache[1393] ?? ReadString(1393, 24964, 14);

        public static string GetString1394() => StringCache[1394] ?? ReadString(1394, 24978, 14);

        public static string GetString1395() => StringCache[1395] ?? ReadString(1395, 24992, 7);

        public static string GetString1396() => StringCache[1396] ?? ReadString(1396, 24999, 7);

        public static string GetString1397() => StringCache[1397] ?? ReadString(1397, 25006, 11);

        /// <summary>
        /// A 5-unit piece at 25017 sits between two 11-unit pieces: 25006 + 11 = 25017, 25017 + 5 =
        /// 25022, 25022 + 11 = 25033.
        /// </summary>
        public static string GetString1398() => StringCache[1398] ?? ReadString(1398, 25017, 5);

        public static string GetString1399() => StringCache[1399] ?? ReadString(1399, 25022, 11);

        public static string GetString1400() => StringCache[1400] ?? ReadString(1400, 25033, 7);

        public static string GetString1401() => StringCache[1401] ?? ReadString(1401, 25040, 7);

        public static string GetString1402() => StringCache[1402] ?? ReadString(1402, 25047, 8);

        public static string GetString1403() => StringCache[1403] ?? ReadString(1403, 25055, 8);

        public static string GetString1404() => StringCache[1404] ?? ReadString(1404, 25063, 12);

        public static string GetString1405() => StringCache[1405] ?? ReadString(1405, 25075, 11);

        /// <summary>
        /// Four 9-unit pieces in a row start at 25086, 25095, 25104 and 25113; 25113 + 9 = 25122,
        /// the start of GetString1410.
        /// </summary>
        public static string GetString1406() => StringCache[1406] ?? ReadString(1406, 25086, 9);

        public static string GetString1407() => StringCache[1407] ?? ReadString(1407, 25095, 9);

        public static string GetString1408() => StringCache[1408] ?? ReadString(1408, 25104, 9);

        public static string GetString1409() => StringCache[1409] ?? ReadString(1409, 25113, 9);

        public static string GetString1410() => StringCache[1410] ?? ReadString(1410, 25122, 5);

        public static string GetString1411() => StringCache[1411] ?? ReadString(1411, 25127, 7);

        public static string GetString1412() => StringCache[1412] ?? ReadString(1412, 25134, 16);

        public static string GetString1413() => StringCache[1413] ?? ReadString(1413, 25150, 20);

        public static string GetString1414() => StringCache[1414] ?? ReadString(1414, 25170, 21);

        /// <summary>
        /// Length 47 recurs at GetString1367 (24133), here (25191), GetString1431 (25526) and
        /// GetString1452 (26084). Equal lengths never share a range, because each call carries its
        /// own start.
        /// </summary>
        public static string GetString1415() => StringCache[1415] ?? ReadString(1415, 25191, 47);

        public static string GetString1416() => StringCache[1416] ?? ReadString(1416, 25238, 26);

        public static string GetString1417() => StringCache[1417] ?? ReadString(1417, 25264, 8);

        public static string GetString1418() => StringCache[1418] ?? ReadString(1418, 25272, 22);

        public static string GetString1419() => StringCache[1419] ?? ReadString(1419, 25294, 20);

        public static string GetString1420() => StringCache[1420] ?? ReadString(1420, 25314, 25);

        public static string GetString1421() => StringCache[1421] ?? ReadString(1421, 25339, 16);

        public static string GetString1422() => StringCache[1422] ?? ReadString(1422, 25355, 6);

        public static string GetString1423() => StringCache[1423] ?? ReadString(1423, 25361, 17);

        /// <summary>
        /// Ids 1424 to 1427 use 25, 24, 25 and 25: 25378, 25403, 25427, 25452, and the next start
        /// 25477.
        /// </summary>
        public static string GetString1424() => StringCache[1424] ?? ReadString(1424, 25378, 25);

        public static string GetString1425() => StringCache[1425] ?? ReadString(1425, 25403, 24);

        public static string GetString1426() => StringCache[1426] ?? ReadString(1426, 25427, 25);

        public static string GetString1427() => StringCache[1427] ?? ReadString(1427, 25452, 25);

        public static string GetString1428() => StringCache[1428] ?? ReadString(1428, 25477, 20);

        public static string GetString1429() => StringCache[1429] ?? ReadString(1429, 25497, 15);

        public static string GetString1430() => StringCache[1430] ?? ReadString(1430, 25512, 14);

        public static string GetString1431() => StringCache[1431] ?? ReadString(1431, 25526, 47);

        public static string GetString1432() => StringCache[1432] ?? ReadString(1432, 25573, 25);

        public static string GetString1433() => StringCache[1433] ?? ReadString(1433, 25598, 14);

        public static string GetString1434() => StringCache[1434] ?? ReadString(1434, 25612, 25);

        /// <summary>
        /// Lengths drop to 1, 2 and 5 for ids 1435 to 1437, at 25637, 25638 and 25640, before
        /// GetString1438 opens at 25645.
        /// </summary>
        public static string GetString1435() => StringCache[1435] ?? ReadString(1435, 25637, 1);

        public static string GetString1436() => StringCache[1436] ?? ReadString(1436, 25638, 2);

        public static string GetString1437() => StringCache[1437] ?? ReadString(1437, 25640, 5);

        /// <summary>
        /// Lengths 14 and 24 alternate for ids 1438 to 1442 (25645, 25659, 25683, 25697, 25721).
        /// GetString1443 then uses 25, and ids 1444 and 1445 use 14 each.
        /// </summary>
        public static string GetString1438() => StringCache[1438] ?? ReadString(1438, 25645, 14);

        public static string GetString1439() => StringCache[1439] ?? ReadString(1439, 25659, 24);

        public static string GetString1440() => StringCache[1440] ?? ReadString(1440, 25683, 14);

        public static string GetString1441() => StringCache[1441] ?? ReadString(1441, 25697, 24);

        public static string GetString1442() => StringCache[1442] ?? ReadString(1442, 25721, 14);

        public static string GetString1443() => StringCache[1443] ?? ReadString(1443, 25735, 25);

        public static string GetString1444() => StringCache[1444] ?? ReadString(1444, 25760, 14);

        public static string GetString1445() => StringCache[1445] ?? ReadString(1445, 25774, 14);

        /// <summary>
        /// 96 units: 25788 + 96 = 25884 for GetString1447.
        /// </summary>
        public static string GetString1446() => StringCache[1446] ?? ReadString(1446, 25788, 96);

        public static string GetString1447() => StringCache[1447] ?? ReadString(1447, 25884, 17);

        /// <summary>
        /// A 1-unit piece at 25901, between a 17-unit piece ending at 25900 and a 48-unit piece
        /// starting at 25902.
        /// </summary>
        public static string GetString1448() => StringCache[1448] ?? ReadString(1448, 25901, 1);

        public static string GetString1449() => StringCache[1449] ?? ReadString(1449, 25902, 48);

        /// <summary>
        /// Ids 1450 to 1454 use 68, 66, 47, 67 and 50, spanning 25950 to 26247, 298 units in all.
        /// </summary>
        public static string GetString1450() => StringCache[1450] ?? ReadString(1450, 25950, 68);

        public static string GetString1451() => StringCache[1451] ?? ReadString(1451, 26018, 66);

        public static string GetString1452() => StringCache[1452] ?? ReadString(1452, 26084, 47);

        public static string GetString1453() => StringCache[1453] ?? ReadString(1453, 26131, 67);

        public static string GetString1454() => StringCache[1454] ?? ReadString(1454, 26198, 50);

        /// <summary>
        /// Short again: 4, 2, 2, 5 and 4 for ids 1455 to 1459, covering 26248 through 26264.
        /// </summary>
        public static string GetString1455() => StringCache[1455] ?? ReadString(1455, 26248, 4);

        public static string GetString1456() => StringCache[1456] ?? ReadString(1456, 26252, 2);

        public static string GetString1457() => StringCache[1457] ?? ReadString(1457, 26254, 2);

        public static string GetString1458() => StringCache[1458] ?? ReadString(1458, 26256, 5);

        public static string GetString1459() => StringCache[1459] ?? ReadString(1459, 26261, 4);

        public static string GetString1460() => StringCache[1460] ?? ReadString(1460, 26265, 17);

        public static string GetString1461() => StringCache[1461] ?? ReadString(1461, 26282, 9);

        public static string GetString1462() => StringCache[1462] ?? ReadString(1462, 26291, 32);

        public static string GetString1463() => StringCache[1463] ?? ReadString(1463, 26323, 6);

        public static string GetString1464() => StringCache[1464] ?? ReadString(1464, 26329, 18);

        public static string GetString1465() => StringCache[1465] ?? ReadString(1465, 26347, 42);

        public static string GetString1466() => StringCache[1466] ?? ReadString(1466, 26389, 4);

        public static string GetString1467() => StringCache[1467] ?? ReadString(1467, 26393, 12);

        /// <summary>
        /// Three 5-unit pieces start at 26405, 26410 and 26415; 26415 + 5 = 26420 for
        /// GetString1471.
        /// </summary>
        public static string GetString1468() => StringCache[1468] ?? ReadString(1468, 26405, 5);

        public static string GetString1469() => StringCache[1469] ?? ReadString(1469, 26410, 5);

        public static string GetString1470() => StringCache[1470] ?? ReadString(1470, 26415, 5);

        public static string GetString1471() => StringCache[1471] ?? ReadString(1471, 26420, 17);

        public static string GetString1472() => StringCache[1472] ?? ReadString(1472, 26437, 6);

        public static string GetString1473() => StringCache[1473] ?? ReadString(1473, 26443, 2);

        /// <summary>
        /// 52 units: 26445 + 52 = 26497 for GetString1475.
        /// </summary>
        public static string GetString1474() => StringCache[1474] ?? ReadString(1474, 26445, 52);

        public static string GetString1475() => StringCache[1475] ?? ReadString(1475, 26497, 6);

        public static string GetString1476() => StringCache[1476] ?? ReadString(1476, 26503, 40);

        public static string GetString1477() => StringCache[1477] ?? ReadString(1477, 26543, 46);

        public static string GetString1478() => StringCache[1478] ?? ReadString(1478, 26589, 11);

        public static string GetString1479() => StringCache[1479] ?? ReadString(1479, 26600, 6);

        public static string GetString1480() => StringCache[1480] ?? ReadString(1480, 26606, 5);

        public static string GetString1481() => StringCache[1481] ?? ReadString(1481, 26611, 4);

        /// <summary>
        /// 9 then 8: 26615 + 9 = 26624, then 26624 + 8 = 26632.
        /// </summary>
        public static string GetString1482() => StringCache[1482] ?? ReadString(1482, 26615, 9);

        public static string GetString1483() => StringCache[1483] ?? ReadString(1483, 26624, 8);

        public static string GetString1484() => StringCache[1484] ?? ReadString(1484, 26632, 6);

        public static string GetString1485() => StringCache[1485] ?? ReadString(1485, 26638, 8);

        public static string GetString1486() => StringCache[1486] ?? ReadString(1486, 26646, 6);

        public static string GetString1487() => StringCache[1487] ?? ReadString(1487, 26652, 7);

        /// <summary>
        /// 28 units at 26659; 26659 + 28 = 26687 for GetString1489.
        /// </summary>
        public static string GetString1488() => StringCache[1488] ?? ReadString(1488, 26659, 28);

        public static string GetString1489() => StringCache[1489] ?? ReadString(1489, 26687, 10);

        public static string GetString1490() => StringCache[1490] ?? ReadString(1490, 26697, 9);

        public static string GetString1491() => StringCache[1491] ?? ReadString(1491, 26706, 4);

        public static string GetString1492() => StringCache[1492] ?? ReadString(1492, 26710, 10);

        public static string GetString1493() => StringCache[1493] ?? ReadString(1493, 26720, 4);

        public static string GetString1494() => StringCache[1494] ?? ReadString(1494, 26724, 13);

        public static string GetString1495() => StringCache[1495] ?? ReadString(1495, 26737, 5);

        public static string GetString1496() => StringCache[1496] ?? ReadString(1496, 26742, 10);

        public static string GetString1497() => StringCache[1497] ?? ReadString(1497, 26752, 4);

        public static string GetString1498() => StringCache[1498] ?? ReadString(1498, 26756, 6);

        public static string GetString1499() => StringCache[1499] ?? ReadString(1499, 26762, 5);

        /// <summary>
        /// 35 units: 26767 + 35 = 26802. That start opens a stretch of longer pieces: 23, 28, 11,
        /// 24, 23, 18 and 20.
        /// </summary>
        public static string GetString1500() => StringCache[1500] ?? ReadString(1500, 26767, 35);

        public static string GetString1501() => StringCache[1501] ?? ReadString(1501, 26802, 23);

        public static string GetString1502() => StringCache[1502] ?? ReadString(1502, 26825, 28);

        public static string GetString1503() => StringCache[1503] ?? ReadString(1503, 26853, 11);

        public static string GetString1504() => StringCache[1504] ?? ReadString(1504, 26864, 24);

        public static string GetString1505() => StringCache[1505] ?? ReadString(1505, 26888, 23);

        public static string GetString1506() => StringCache[1506] ?? ReadString(1506, 26911, 18);

        public static string GetString1507() => StringCache[1507] ?? ReadString(1507, 26929, 20);

        public static string GetString1508() => StringCache[1508] ?? ReadString(1508, 26949, 8);

        public static string GetString1509() => StringCache[1509] ?? ReadString(1509, 26957, 4);

        public static string GetString1510() => StringCache[1510] ?? ReadString(1510, 26961, 27);

        public static string GetString1511() => StringCache[1511] ?? ReadString(1511, 26988, 21);

        public static string GetString1512() => StringCache[1512] ?? ReadString(1512, 27009, 17);

        /// <summary>
        /// 77 units, the longest among ids 1455 to 1579: 27026 + 77 = 27103.
        /// </summary>
        public static string GetString1513() => StringCache[1513] ?? ReadString(1513, 27026, 77);

        public static string GetString1514() => StringCache[1514] ?? ReadString(1514, 27103, 18);

        public static string GetString1515() => StringCache[1515] ?? ReadString(1515, 27121, 14);

        public static string GetString1516() => StringCache[1516] ?? ReadString(1516, 27135, 7);

        public static string GetString1517() => StringCache[1517] ?? ReadString(1517, 27142, 5);

        public static string GetString1518() => StringCache[1518] ?? ReadString(1518, 27147, 5);

        public static string GetString1519() => StringCache[1519] ?? ReadString(1519, 27152, 4);

        public static string GetString1520() => StringCache[1520] ?? ReadString(1520, 27156, 4);

        public static string GetString1521() => StringCache[1521] ?? ReadString(1521, 27160, 3);

        public static string GetString1522() => StringCache[1522] ?? ReadString(1522, 27163, 5);

        public static string GetString1523() => StringCache[1523] ?? ReadString(1523, 27168, 13);

        public static string GetString1524() => StringCache[1524] ?? ReadString(1524, 27181, 9);

        public static string GetString1525() => StringCache[1525] ?? ReadString(1525, 27190, 9);

        public static string GetString1526() => StringCache[1526] ?? ReadString(1526, 27199, 7);

        public static string GetString1527() => StringCache[1527] ?? ReadString(1527, 27206, 14);

        public static string GetString1528() => StringCache[1528] ?? ReadString(1528, 27220, 8);

        public static string GetString1529() => StringCache[1529] ?? ReadString(1529, 27228, 9);

        public static string GetString1530() => StringCache[1530] ?? ReadString(1530, 27237, 15);

        public static string GetString1531() => StringCache[1531] ?? ReadString(1531, 27252, 11);

        public static string GetString1532() => StringCache[1532] ?? ReadString(1532, 27263, 8);

        public static string GetString1533() => StringCache[1533] ?? ReadString(1533, 27271, 12);

        /// <summary>
        /// 35, 51 and 38 in a row: 27283, 27318, 27369, and the next start 27407.
        /// </summary>
        public static string GetString1534() => StringCache[1534] ?? ReadString(1534, 27283, 35);

        public static string GetString1535() => StringCache[1535] ?? ReadString(1535, 27318, 51);

        public static string GetString1536() => StringCache[1536] ?? ReadString(1536, 27369, 38);

        public static string GetString1537() => StringCache[1537] ?? ReadString(1537, 27407, 10);

        public static string GetString1538() => StringCache[1538] ?? ReadString(1538, 27417, 10);

        public static string GetString1539() => StringCache[1539] ?? ReadString(1539, 27427, 17);

        public static string GetString1540() => StringCache[1540] ?? ReadString(1540, 27444, 6);

        public static string GetString1541() => StringCache[1541] ?? ReadString(1541, 27450, 5);

        public static string GetString1542() => StringCache[1542] ?? ReadString(1542, 27455, 6);

        public static string GetString1543() => StringCache[1543] ?? ReadString(1543, 27461, 18);

        /// <summary>
        /// 4 then 9: 27479 + 4 = 27483, then 27483 + 9 = 27492.
        /// </summary>
        public static string GetString1544() => StringCache[1544] ?? ReadString(1544, 27479, 4);

        public static string GetString1545() => StringCache[1545] ?? ReadString(1545, 27483, 9);

        public static string GetString1546() => StringCache[1546] ?? ReadString(1546, 27492, 5);

        public static string GetString1547() => StringCache[1547] ?? ReadString(1547, 27497, 4);

        public static string GetString1548() => StringCache[1548] ?? ReadString(1548, 27501, 5);

        /// <summary>
        /// 16 units: 27506 + 16 = 27522 for GetString1550.
        /// </summary>
        public static string GetString1549() => StringCache[1549] ?? ReadString(1549, 27506, 16);

        public static string GetString1550() => StringCache[1550] ?? ReadString(1550, 27522, 11);

        public static string GetString1551() => StringCache[1551] ?? ReadString(1551, 27533, 14);

        public static string GetString1552() => StringCache[1552] ?? ReadString(1552, 27547, 6);

        public static string GetString1553() => StringCache[1553] ?? ReadString(1553, 27553, 7);

        public static string GetString1554() => StringCache[1554] ?? ReadString(1554, 27560, 9);

        public static string GetString1555() => StringCache[1555] ?? ReadString(1555, 27569, 10);

        public static string GetString1556() => StringCache[1556] ?? ReadString(1556, 27579, 5);

        public static string GetString1557() => StringCache[1557] ?? ReadString(1557, 27584, 13);

        public static string GetString1558() => StringCache[1558] ?? ReadString(1558, 27597, 9);

        public static string GetString1559() => StringCache[1559] ?? ReadString(1559, 27606, 11);

        public static string GetString1560() => StringCache[1560] ?? ReadString(1560, 27617, 19);

        public static string GetString1561() => StringCache[1561] ?? ReadString(1561, 27636, 15);

        public static string GetString1562() => StringCache[1562] ?? ReadString(1562, 27651, 20);

        public static string GetString1563() => StringCache[1563] ?? ReadString(1563, 27671, 10);

        public static string GetString1564() => StringCache[1564] ?? ReadString(1564, 27681, 4);

        public static string GetString1565() => StringCache[1565] ?? ReadString(1565, 27685, 7);

        /// <summary>
        /// 3 units at 27692, the shortest length among ids 1501 to 1579; 27692 + 3 = 27695.
        /// </summary>
        public static string GetString1566() => StringCache[1566] ?? ReadString(1566, 27692, 3);

        public static string GetString1567() => StringCache[1567] ?? ReadString(1567, 27695, 5);

        public static string GetString1568() => StringCache[1568] ?? ReadString(1568, 27700, 13);

        public static string GetString1569() => StringCache[1569] ?? ReadString(1569, 27713, 18);

        public static string GetString1570() => StringCache[1570] ?? ReadString(1570, 27731, 7);

        public static string GetString1571() => StringCache[1571] ?? ReadString(1571, 27738, 13);

        public static string GetString1572() => StringCache[1572] ?? ReadString(1572, 27751, 7);

        /// <summary>
        /// 38 units at 27758; 27758 + 38 = 27796 for GetString1574.
        /// </summary>
        public static string GetString1573() => StringCache[1573] ?? ReadString(1573, 27758, 38);

        public static string GetString1574() => StringCache[1574] ?? ReadString(1574, 27796, 23);

        public static string GetString1575() => StringCache[1575] ?? ReadString(1575, 27819, 9);

        public static string GetString1576() => StringCache[1576] ?? ReadString(1576, 27828, 4);

        public static string GetString1577() => StringCache[1577] ?? ReadString(1577, 27832, 9);

        public static string GetString1578() => StringCache[1578] ?? ReadString(1578, 27841, 11);

        public static string GetString1579() => StringCache[1579] ?? ReadString(1579, 27852, 4);

        /// <summary>
        /// 1389 units, the longest piece here and about a sixth of the 8245-unit run: 27856 + 1389
        /// = 29245, where GetString1581 starts. A cache hit skips ReadString entirely, so this
        /// length only reaches ReadString on calls that find the slot null.
        /// </summary>
        public static string GetString1580() => StringCache[1580] ?? ReadString(1580, 27856, 1389);

        public static string GetString1581() => StringCache[1581] ?? ReadString(1581, 29245, 4);

        public static string GetString1582() => StringCache[1582] ?? ReadString(1582, 29249, 4);

        public static string GetString1583() => StringCache[1583] ?? ReadString(1583, 29253, 5);

        public static string GetString1584() => StringCache[1584] ?? ReadString(1584, 29258, 7);

        public static string GetString1585() => StringCache[1585] ?? ReadString(1585, 29265, 8);

        /// <summary>
        /// Three long pieces in a row, 431, 420 and 690 units: 29273, 29704, 30124, and the next
        /// start 30814. With GetString1580 they cover 2930 units, more than a third of the run.
        /// </summary>
        public static string GetString1586() => StringCache[1586] ?? ReadString(1586, 29273, 431);

        public static string GetString1587() => StringCache[1587] ?? ReadString(1587, 29704, 420);

        public static string GetString1588() => StringCache[1588] ?? ReadString(1588, 30124, 690);

        public static string GetString1589() => StringCache[1589] ?? ReadString(1589, 30814, 7);

        public static string GetString1590() => StringCache[1590] ?? ReadString(1590, 30821, 32);

        /// <summary>
        /// 47 units: 30853 + 47 = 30900 for GetString1592.
        /// </summary>
        public static string GetString1591() => StringCache[1591] ?? ReadString(1591, 30853, 47);

        public static string GetString1592() => StringCache[1592] ?? ReadString(1592, 30900, 6);

        public static string GetString1593() => StringCache[1593] ?? ReadString(1593, 30906, 6);

        public static string GetString1594() => StringCache[1594] ?? ReadString(1594, 30912, 7);

        public static string GetString1595() => StringCache[1595] ?? ReadString(1595, 30919, 9);

        public static string GetString1596() => StringCache[1596] ?? ReadString(1596, 30928, 8);

        public static string GetString1597() => StringCache[1597] ?? ReadString(1597, 30936, 6);

        public static string GetString1598() => StringCache[1598] ?? ReadString(1598, 30942, 8);

        public static string GetString1599() => StringCache[1599] ?? ReadString(1599, 30950, 31);

        /// <summary>
        /// 51 then 42: 30981, 31032, and the next start 31074.
        /// </summary>
        public static string GetString1600() => StringCache[1600] ?? ReadString(1600, 30981, 51);

        public static string GetString1601() => StringCache[1601] ?? ReadString(1601, 31032, 42);

        public static string GetString1602() => StringCache[1602] ?? ReadString(1602, 31074, 5);

        /// <summary>
        /// 84 units: 31079 + 84 = 31163 for GetString1604.
        /// </summary>
        public static string GetString1603() => StringCache[1603] ?? ReadString(1603, 31079, 84);

        public static string GetString1604() => StringCache[1604] ?? ReadString(1604, 31163, 43);

        public static string GetString1605() => StringCache[1605] ?? ReadString(1605, 31206, 9);

        public static string GetString1606() => StringCache[1606] ?? ReadString(1606, 31215, 5);

        public static string GetString1607() => StringCache[1607] ?? ReadString(1607, 31220, 9);

        public static string GetString1608() => StringCache[1608] ?? ReadString(1608, 31229, 12);

        /// <summary>
        /// 184 units: 31241 + 184 = 31425 for GetString1610.
        /// </summary>
        public static string GetString1609() => StringCache[1609] ?? ReadString(1609, 31241, 184);

        public static string GetString1610() => StringCache[1610] ?? ReadString(1610, 31425, 16);

        /// <summary>
        /// 52 then 32: 31441, 31493, and the next start 31525.
        /// </summary>
        public static string GetString1611() => StringCache[1611] ?? ReadString(1611, 31441, 52);

        public static string GetString1612() => StringCache[1612] ?? ReadString(1612, 31493, 32);

        public static string GetString1613() => StringCache[1613] ?? ReadString(1613, 31525, 6);

        public static string GetString1614() => StringCache[1614] ?? ReadString(1614, 31531, 6);

        public static string GetString1615() => StringCache[1615] ?? ReadString(1615, 31537, 10);

        public static string GetString1616() => StringCache[1616] ?? ReadString(1616, 31547, 17);

        public static string GetString1617() => StringCache[1617] ?? ReadString(1617, 31564, 6);

        public static string GetString1618() => StringCache[1618] ?? ReadString(1618, 31570, 10);

        public static string GetString1619() => StringCache[1619] ?? ReadString(1619, 31580, 11);

        /// <summary>
        /// 15 then 8: 31591 + 15 = 31606, then 31606 + 8 = 31614.
        /// </summary>
        public static string GetString1620() => StringCache[1620] ?? ReadString(1620, 31591, 15);

        public static string GetString1621() => StringCache[1621] ?? ReadString(1621, 31606, 8);

        public static string GetString1622() => StringCache[1622] ?? ReadString(1622, 31614, 6);

        public static string GetString1623() => StringCache[1623] ?? ReadString(1623, 31620, 4);

        /// <summary>
        /// Two 2-unit pieces start at 31624 and 31626; 31626 + 2 = 31628 for GetString1626.
        /// </summary>
        public static string GetString1624() => StringCache[1624] ?? ReadString(1624, 31624, 2);

        public static string GetString1625() => StringCache[1625] ?? ReadString(1625, 31626, 2);

        public static string GetString1626() => StringCache[1626] ?? ReadString(1626, 31628, 7);

        public static string GetString1627() => StringCache[1627] ?? ReadString(1627, 31635, 7);

        public static string GetString1628() => StringCache[1628] ?? ReadString(1628, 31642, 9);

        /// <summary>
        /// 28 then 32: 31651, 31679, and the next start 31711.
        /// </summary>
        public static string GetString1629() => StringCache[1629] ?? ReadString(1629, 31651, 28);

        public static string GetString1630() => StringCache[1630] ?? ReadString(1630, 31679, 32);

        public static string GetString1631() => StringCache[1631] ?? ReadString(1631, 31711, 15);

        public static string GetString1632() => StringCache[1632] ?? ReadString(1632, 31726, 12);

        public static string GetString1633() => StringCache[1633] ?? ReadString(1633, 31738, 14);

        public static string GetString1634() => StringCache[1634] ?? ReadString(1634, 31752, 10);

        public static string GetString1635() => StringCache[1635] ?? ReadString(1635, 31762, 5);

        public static string GetString1636() => StringCache[1636] ?? ReadString(1636, 31767, 10);

        public static string GetString1637() => StringCache[1637] ?? ReadString(1637, 31777, 14);

        /// <summary>
        /// 3 units at 31791, the only length below 4 after GetString1625; 31791 + 3 = 31794.
        /// </summary>
        public static string GetString1638() => StringCache[1638] ?? ReadString(1638, 31791, 3);

        public static string GetString1639() => StringCache[1639] ?? ReadString(1639, 31794, 6);

        /// <summary>
        /// 19 units: 31800 + 19 = 31819 for GetString1641.
        /// </summary>
        public static string GetString1640() => StringCache[1640] ?? ReadString(1640, 31800, 19);

        public static string GetString1641() => StringCache[1641] ?? ReadString(1641, 31819, 9);

        public static string GetString1642() => StringCache[1642] ?? ReadString(1642, 31828, 5);

        public static string GetString1643() => StringCache[1643] ?? ReadString(1643, 31833, 5);

        public static string GetString1644() => StringCache[1644] ?? ReadString(1644, 31838, 6);

        public static string GetString1645() => StringCache[1645] ?? ReadString(1645, 31844, 7);

        public static string GetString1646() => StringCache[1646] ?? ReadString(1646, 31851, 5);

        /// <summary>
        /// The last accessor: 31856 + 32 = 31888. The 397 pieces starting at 23643 thus end at
        /// 31887 with no gap or overlap, and an accessor continuing this chain would take 31888 as
        /// its start.
        /// </summary>
        public static string GetString1647() => StringCache[1647] ?? ReadString(1647, 31856, 32);
    }
}

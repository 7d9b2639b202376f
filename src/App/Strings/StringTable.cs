/*
 * Exposes 422 static accessors, numbered 423 through 844, each of which returns one text entry by
 * its index. Each accessor reads its slot in the shared StringCache array and calls LoadString
 * only when that slot is null, passing the same index, a start position and a length. The start
 * and length pairs tile one continuous range from 9929 up to 21126. Each entry begins exactly
 * where the one before it ends, so every start depends on all the lengths before it. No accessor
 * calls another, so they can be called in any order and any number of times.
 */
using System.Security.Cryptography;
using System.Security.Permissions;

namespace App.Strings {
    internal partial class StringTable {

        /// <summary>
        /// Each accessor returns the cached entry for its index when it is non-null and otherwise
        /// calls LoadString with the same index, a start position and a length. A cached empty string is
        /// non-null, so it is returned as it is and LoadString is not called.
        /// </summary>
        public static string LoadText423() => StringCache[423] ?? LoadString(423, 9929, 39);
        /// <summary>
        /// The start 9968 comes from entry 423: its start 9929 plus its length 39 gives 9968. This
        /// entry then runs to 9968 + 24 = 9992, where entry 425 begins. Every start in the list is
        /// derived from its predecessor in the same way.
        /// </summary>
        public static string LoadText424() => StringCache[424] ?? LoadString(424, 9968, 24);
        /// <summary>
        /// A length of 55 moves the next start from 9992 to 10047. If this length changed and every
        /// later start did not shift by the same difference, later spans would overlap their
        /// neighbours or leave gaps between them.
        /// </summary>
        public static string LoadText425() => StringCache[425] ?? LoadString(425, 9992, 55);
        public static string LoadText426() => StringCache[426] ?? LoadString(426, 10047, 13);
        /// <summary>
        /// The index appears twice, as the cache slot and as LoadString's first argument, and both
        /// are 427 here. If the two numbers differed, the null check would read one slot while
        /// LoadString received another index.
        /// </summary>
        public static string LoadText427() => StringCache[427] ?? LoadString(427, 10060, 20);
        public static string LoadText428() => StringCache[428] ?? LoadString(428, 10080, 10);
        /// <summary>
        /// Nothing here takes a lock. Two callers that both read a null slot 429 at the same moment
        /// will both call LoadString with the same arguments.
        /// </summary>
        public static string LoadText429() => StringCache[429] ?? LoadString(429, 10090, 23);
        public static string LoadText430() => StringCache[430] ?? LoadString(430, 10113, 25);
        /// <summary>
        /// The ?? operator evaluates its right side only when StringCache[431] is null.
        /// LoadString(431, 10138, 31) therefore runs only on a miss and is skipped entirely on a
        /// hit.
        /// </summary>
        public static string LoadText431() => StringCache[431] ?? LoadString(431, 10138, 31);
        public static string LoadText432() => StringCache[432] ?? LoadString(432, 10169, 30);
        public static string LoadText433() => StringCache[433] ?? LoadString(433, 10199, 37);
        /// <summary>
        /// Entry 434 spans 10 positions, from 10236 up to 10246, which is exactly where entry 435
        /// starts. Short and long entries mix freely, and only the running sum of lengths fixes
        /// each start.
        /// </summary>
        public static string LoadText434() => StringCache[434] ?? LoadString(434, 10236, 10);
        public static string LoadText435() => StringCache[435] ?? LoadString(435, 10246, 47);
        /// <summary>
        /// Start 10293 is 10246 + 47 from entry 435, and the 13 positions here end at 10306.
        /// </summary>
        public static string LoadText436() => StringCache[436] ?? LoadString(436, 10293, 13);
        public static string LoadText437() => StringCache[437] ?? LoadString(437, 10306, 17);
        public static string LoadText438() => StringCache[438] ?? LoadString(438, 10323, 34);
        /// <summary>
        /// Length 55 takes this entry from 10357 to 10412. Entry 425 also has length 55, but equal
        /// lengths still give each entry its own start.
        /// </summary>
        public static string LoadText439() => StringCache[439] ?? LoadString(439, 10357, 55);
        public static string LoadText440() => StringCache[440] ?? LoadString(440, 10412, 40);
        public static string LoadText441() => StringCache[441] ?? LoadString(441, 10452, 24);
        /// <summary>
        /// Length 63 takes this entry from 10476 to 10539. The preceding entry 441 begins at 10452,
        /// and its 24 positions end at 10476, the start used here.
        /// </summary>
        public static string LoadText442() => StringCache[442] ?? LoadString(442, 10476, 63);
        public static string LoadText443() => StringCache[443] ?? LoadString(443, 10539, 33);
        /// <summary>
        /// Entry 444 is 4 positions long, 10572 through 10575, and entry 445 picks up at 10576.
        /// Short lengths follow the same back-to-back rule as long ones.
        /// </summary>
        public static string LoadText444() => StringCache[444] ?? LoadString(444, 10572, 4);
        public static string LoadText445() => StringCache[445] ?? LoadString(445, 10576, 74);
        public static string LoadText446() => StringCache[446] ?? LoadString(446, 10650, 70);
        /// <summary>
        /// Entries 445 to 447 are all long, at 74, 70 and 75 positions. Starting at 10576, the
        /// three together cover 219 positions and end at 10795, the start of entry 448.
        /// </summary>
        public static string LoadText447() => StringCache[447] ?? LoadString(447, 10720, 75);
        public static string LoadText448() => StringCache[448] ?? LoadString(448, 10795, 67);
        public static string LoadText449() => StringCache[449] ?? LoadString(449, 10862, 48);
        /// <summary>
        /// Entries 449 to 451 take 48, 50 and 48 positions from 10862, which adds 146 and ends at
        /// 11008.
        /// </summary>
        public static string LoadText450() => StringCache[450] ?? LoadString(450, 10910, 50);
        public static string LoadText451() => StringCache[451] ?? LoadString(451, 10960, 48);
        public static string LoadText452() => StringCache[452] ?? LoadString(452, 11008, 49);
        /// <summary>
        /// Length 75 ties the largest length among entries 423 to 466. 11057 + 75 = 11132 gives
        /// entry 454 its start.
        /// </summary>
        public static string LoadText453() => StringCache[453] ?? LoadString(453, 11057, 75);
        public static string LoadText454() => StringCache[454] ?? LoadString(454, 11132, 40);
        public static string LoadText455() => StringCache[455] ?? LoadString(455, 11172, 71);
        /// <summary>
        /// Start 11243 is 11172 + 71 from entry 455, and length 61 ends at 11304.
        /// </summary>
        public static string LoadText456() => StringCache[456] ?? LoadString(456, 11243, 61);
        public static string LoadText457() => StringCache[457] ?? LoadString(457, 11304, 72);
        public static string LoadText458() => StringCache[458] ?? LoadString(458, 11376, 58);
        /// <summary>
        /// Entry 459 covers 10 positions, 11434 to 11444. Its start follows from entry 458: 11376 +
        /// 58 = 11434.
        /// </summary>
        public static string LoadText459() => StringCache[459] ?? LoadString(459, 11434, 10);
        public static string LoadText460() => StringCache[460] ?? LoadString(460, 11444, 46);
        public static string LoadText461() => StringCache[461] ?? LoadString(461, 11490, 26);
        public static string LoadText462() => StringCache[462] ?? LoadString(462, 11516, 4);
        public static string LoadText463() => StringCache[463] ?? LoadString(463, 11520, 45);
        /// <summary>
        /// 19 positions, 11565 to 11584, begun right after the 4-position entry 462 ends at 11520
        /// plus the 45 of entry 463.
        /// </summary>
        public static string LoadText464() => StringCache[464] ?? LoadString(464, 11565, 19);
        public static string LoadText465() => StringCache[465] ?? LoadString(465, 11584, 24);
        public static string LoadText466() => StringCache[466] ?? LoadString(466, 11608, 7);
        /// <summary>
        /// Length 167 makes this the first entry in the list longer than 75, running from 11615 to
        /// 11782. Entries 466 and 468 on either side are only 7 and 6 long, so the start jumps
        /// sharply here and then settles.
        /// </summary>
        public static string LoadText467() => StringCache[467] ?? LoadString(467, 11615, 167);
        public static string LoadText468() => StringCache[468] ?? LoadString(468, 11782, 6);
        public static string LoadText469() => StringCache[469] ?? LoadString(469, 11788, 16);
        /// <summary>
        /// Length 200 covers 11804 up to 12004. The start is 11788 + 16 from entry 469, and the end
        /// is the start of the 4-position entry 471.
        /// </summary>
        public static string LoadText470() => StringCache[470] ?? LoadString(470, 11804, 200);
        public static string LoadText471() => StringCache[471] ?? LoadString(471, 12004, 4);
        public static string LoadText472() => StringCache[472] ?? LoadString(472, 12008, 27);
        /// <summary>
        /// Length 251 spans 12035 to 12286. Entries 467 through 481 mix long spans such as this one
        /// with runs of one or two short spans of 4 to 27 positions.
        /// </summary>
        public static string LoadText473() => StringCache[473] ?? LoadString(473, 12035, 251);
        /// <summary>
        /// Five positions, 12286 to 12291, directly after the 251-position entry.
        /// </summary>
        public static string LoadText474() => StringCache[474] ?? LoadString(474, 12286, 5);
        public static string LoadText475() => StringCache[475] ?? LoadString(475, 12291, 15);
        /// <summary>
        /// Start 12306 comes from 12291 + 15. Adding this length of 245 gives 12551, where entry
        /// 477 begins.
        /// </summary>
        public static string LoadText476() => StringCache[476] ?? LoadString(476, 12306, 245);
        public static string LoadText477() => StringCache[477] ?? LoadString(477, 12551, 14);
        /// <summary>
        /// Length 264 is the largest in the list and takes this entry from 12565 to 12829, which is
        /// 12565 + 264.
        /// </summary>
        public static string LoadText478() => StringCache[478] ?? LoadString(478, 12565, 264);
        public static string LoadText479() => StringCache[479] ?? LoadString(479, 12829, 5);
        public static string LoadText480() => StringCache[480] ?? LoadString(480, 12834, 19);
        /// <summary>
        /// Length 193 runs from 12853 to 13046. With it, entries 467 to 481 together cover 13046 −
        /// 11615 = 1431 positions.
        /// </summary>
        public static string LoadText481() => StringCache[481] ?? LoadString(481, 12853, 193);
        /// <summary>
        /// Entries 482, 483 and 484 share length 6 and sit at 13046, 13052 and 13058. Equal lengths
        /// give evenly spaced starts, and the three end at 13064.
        /// </summary>
        public static string LoadText482() => StringCache[482] ?? LoadString(482, 13046, 6);
        public static string LoadText483() => StringCache[483] ?? LoadString(483, 13052, 6);
        public static string LoadText484() => StringCache[484] ?? LoadString(484, 13058, 6);
        public static string LoadText485() => StringCache[485] ?? LoadString(485, 13064, 4);
        public static string LoadText486() => StringCache[486] ?? LoadString(486, 13068, 11);
        public static string LoadText487() => StringCache[487] ?? LoadString(487, 13079, 8);
        public static string LoadText488() => StringCache[488] ?? LoadString(488, 13087, 11);
        /// <summary>
        /// A 2-position entry from 13098 to 13100, so entry 490 starts only 2 past this one.
        /// </summary>
        public static string LoadText489() => StringCache[489] ?? LoadString(489, 13098, 2);
        public static string LoadText490() => StringCache[490] ?? LoadString(490, 13100, 7);
        /// <summary>
        /// Length 164 moves the start from 13107 to 13271 in one step. 13107 itself is 13100 + 7
        /// from entry 490.
        /// </summary>
        public static string LoadText491() => StringCache[491] ?? LoadString(491, 13107, 164);
        public static string LoadText492() => StringCache[492] ?? LoadString(492, 13271, 10);
        public static string LoadText493() => StringCache[493] ?? LoadString(493, 13281, 54);
        /// <summary>
        /// Length 225 spans 13335 to 13560. Its start is 13281 + 54 from entry 493.
        /// </summary>
        public static string LoadText494() => StringCache[494] ?? LoadString(494, 13335, 225);
        public static string LoadText495() => StringCache[495] ?? LoadString(495, 13560, 28);
        public static string LoadText496() => StringCache[496] ?? LoadString(496, 13588, 46);
        public static string LoadText497() => StringCache[497] ?? LoadString(497, 13634, 17);
        /// <summary>
        /// Entry 498 is 2 positions, 13651 to 13653. Entry 499 then takes 74 positions, from 13653
        /// to 13727.
        /// </summary>
        public static string LoadText498() => StringCache[498] ?? LoadString(498, 13651, 2);
        public static string LoadText499() => StringCache[499] ?? LoadString(499, 13653, 74);
        public static string LoadText500() => StringCache[500] ?? LoadString(500, 13727, 50);
        /// <summary>
        /// Length 119 spans 13777 to 13896, and the start comes from 13727 + 50 of entry 500.
        /// </summary>
        public static string LoadText501() => StringCache[501] ?? LoadString(501, 13777, 119);
        public static string LoadText502() => StringCache[502] ?? LoadString(502, 13896, 7);
        public static string LoadText503() => StringCache[503] ?? LoadString(503, 13903, 15);
        public static string LoadText504() => StringCache[504] ?? LoadString(504, 13918, 42);
        public static string LoadText505() => StringCache[505] ?? LoadString(505, 13960, 19);
        public static string LoadText506() => StringCache[506] ?? LoadString(506, 13979, 9);
        /// <summary>
        /// Length 88 ends at 13988 + 88 = 14076, the start of entry 508.
        /// </summary>
        public static string LoadText507() => StringCache[507] ?? LoadString(507, 13988, 88);
        public static string LoadText508() => StringCache[508] ?? LoadString(508, 14076, 11);
        public static string LoadText509() => StringCache[509] ?? LoadString(509, 14087, 71);
        /// <summary>
        /// Start 14158 is 14087 + 71 from entry 509, and the 13 positions here end at 14171.
        /// </summary>
        public static string LoadText510() => StringCache[510] ?? LoadString(510, 14158, 13);
        public static string LoadText511() => StringCache[511] ?? LoadString(511, 14171, 7);
        public static string LoadText512() => StringCache[512] ?? LoadString(512, 14178, 89);
        public static string LoadText513() => StringCache[513] ?? LoadString(513, 14267, 15);
        public static string LoadText514() => StringCache[514] ?? LoadString(514, 14282, 66);
        /// <summary>
        /// 26 positions, 14348 to 14374, with the start taken from 14282 + 66 of entry 514.
        /// </summary>
        public static string LoadText515() => StringCache[515] ?? LoadString(515, 14348, 26);
        public static string LoadText516() => StringCache[516] ?? LoadString(516, 14374, 68);
        public static string LoadText517() => StringCache[517] ?? LoadString(517, 14442, 20);
        public static string LoadText518() => StringCache[518] ?? LoadString(518, 14462, 73);
        public static string LoadText519() => StringCache[519] ?? LoadString(519, 14535, 33);
        /// <summary>
        /// Length 126 spans 14568 to 14694. Two entries later, entry 522 takes 140 positions, from
        /// 14716 to 14856.
        /// </summary>
        public static string LoadText520() => StringCache[520] ?? LoadString(520, 14568, 126);
        public static string LoadText521() => StringCache[521] ?? LoadString(521, 14694, 22);
        public static string LoadText522() => StringCache[522] ?? LoadString(522, 14716, 140);
        public static string LoadText523() => StringCache[523] ?? LoadString(523, 14856, 21);
        public static string LoadText524() => StringCache[524] ?? LoadString(524, 14877, 63);
        /// <summary>
        /// Entries 525 to 527 have lengths 2, 4 and 6. They start at 14940, 14942 and 14946 and
        /// together end at 14952.
        /// </summary>
        public static string LoadText525() => StringCache[525] ?? LoadString(525, 14940, 2);
        public static string LoadText526() => StringCache[526] ?? LoadString(526, 14942, 4);
        public static string LoadText527() => StringCache[527] ?? LoadString(527, 14946, 6);
        public static string LoadText528() => StringCache[528] ?? LoadString(528, 14952, 53);
        public static string LoadText529() => StringCache[529] ?? LoadString(529, 15005, 41);
        /// <summary>
        /// Five positions, 15046 to 15051, begun where entry 529 ends at 15005 + 41.
        /// </summary>
        public static string LoadText530() => StringCache[530] ?? LoadString(530, 15046, 5);
        public static string LoadText531() => StringCache[531] ?? LoadString(531, 15051, 19);
        public static string LoadText532() => StringCache[532] ?? LoadString(532, 15070, 13);
        public static string LoadText533() => StringCache[533] ?? LoadString(533, 15083, 4);
        public static string LoadText534() => StringCache[534] ?? LoadString(534, 15087, 72);
        public static string LoadText535() => StringCache[535] ?? LoadString(535, 15159, 51);
        public static string LoadText536() => StringCache[536] ?? LoadString(536, 15210, 15);
        /// <summary>
        /// Entries 536 through 539 all have length 15, so their starts 15210, 15225, 15240 and
        /// 15255 step by 15 each. The run ends at 15270. Each entry still has its own cache slot,
        /// whatever the content.
        /// </summary>
        public static string LoadText537() => StringCache[537] ?? LoadString(537, 15225, 15);
        public static string LoadText538() => StringCache[538] ?? LoadString(538, 15240, 15);
        public static string LoadText539() => StringCache[539] ?? LoadString(539, 15255, 15);
        public static string LoadText540() => StringCache[540] ?? LoadString(540, 15270, 10);
        /// <summary>
        /// Entries 541 to 543 take 72, 73 and 73 positions from 15280. That adds 218 and ends at
        /// 15498, where entry 544 begins.
        /// </summary>
        public static string LoadText541() => StringCache[541] ?? LoadString(541, 15280, 72);
        public static string LoadText542() => StringCache[542] ?? LoadString(542, 15352, 73);
        public static string LoadText543() => StringCache[543] ?? LoadString(543, 15425, 73);
        public static string LoadText544() => StringCache[544] ?? LoadString(544, 15498, 46);
        public static string LoadText545() => StringCache[545] ?? LoadString(545, 15544, 70);
        /// <summary>
        /// Entries 546 and 547 are one position each, at 15614 and 15615. Length 1 is the smallest
        /// in the list, and no entry has length zero, so each start is strictly greater than the
        /// one before.
        /// </summary>
        public static string LoadText546() => StringCache[546] ?? LoadString(546, 15614, 1);
        public static string LoadText547() => StringCache[547] ?? LoadString(547, 15615, 1);
        /// <summary>
        /// Start 15616 is 15615 + 1 from entry 547, and length 52 ends at 15668.
        /// </summary>
        public static string LoadText548() => StringCache[548] ?? LoadString(548, 15616, 52);
        public static string LoadText549() => StringCache[549] ?? LoadString(549, 15668, 4);
        /// <summary>
        /// Entries 550 and 551 are 5 positions each, at 15672 and 15677, and entry 552 follows at
        /// 15682.
        /// </summary>
        public static string LoadText550() => StringCache[550] ?? LoadString(550, 15672, 5);
        public static string LoadText551() => StringCache[551] ?? LoadString(551, 15677, 5);
        public static string LoadText552() => StringCache[552] ?? LoadString(552, 15682, 8);
        public static string LoadText553() => StringCache[553] ?? LoadString(553, 15690, 41);
        public static string LoadText554() => StringCache[554] ?? LoadString(554, 15731, 22);
        /// <summary>
        /// Four positions from 15753. Entry 557 just below is 3 positions, from 15778 to 15781.
        /// </summary>
        public static string LoadText555() => StringCache[555] ?? LoadString(555, 15753, 4);
        public static string LoadText556() => StringCache[556] ?? LoadString(556, 15757, 21);
        public static string LoadText557() => StringCache[557] ?? LoadString(557, 15778, 3);
        public static string LoadText558() => StringCache[558] ?? LoadString(558, 15781, 17);
        public static string LoadText559() => StringCache[559] ?? LoadString(559, 15798, 13);
        /// <summary>
        /// 40 positions, 15811 to 15851, with the start taken from 15798 + 13 of entry 559.
        /// </summary>
        public static string LoadText560() => StringCache[560] ?? LoadString(560, 15811, 40);
        public static string LoadText561() => StringCache[561] ?? LoadString(561, 15851, 20);
        public static string LoadText562() => StringCache[562] ?? LoadString(562, 15871, 13);
        public static string LoadText563() => StringCache[563] ?? LoadString(563, 15884, 4);
        /// <summary>
        /// A one-position entry at 15888, and entry 565 starts at 15889.
        /// </summary>
        public static string LoadText564() => StringCache[564] ?? LoadString(564, 15888, 1);
        public static string LoadText565() => StringCache[565] ?? LoadString(565, 15889, 30);
        public static string LoadText566() => StringCache[566] ?? LoadString(566, 15919, 8);
        public static string LoadText567() => StringCache[567] ?? LoadString(567, 15927, 20);
        /// <summary>
        /// Two positions, 15947 and 15948. The start is 15927 + 20 from entry 567.
        /// </summary>
        public static string LoadText568() => StringCache[568] ?? LoadString(568, 15947, 2);
        public static string LoadText569() => StringCache[569] ?? LoadString(569, 15949, 7);
        /// <summary>
        /// Eight positions from 15956, ending at 15964.
        /// </summary>
        public static string LoadText570() => StringCache[570] ?? LoadString(570, 15956, 8);
        public static string LoadText571() => StringCache[571] ?? LoadString(571, 15964, 17);
        public static string LoadText572() => StringCache[572] ?? LoadString(572, 15981, 4);
        /// <summary>
        /// Entries 573 and 574 are 11 positions each, at 15985 and 15996, and they end at 16007.
        /// </summary>
        public static string LoadText573() => StringCache[573] ?? LoadString(573, 15985, 11);
        public static string LoadText574() => StringCache[574] ?? LoadString(574, 15996, 11);
        public static string LoadText575() => StringCache[575] ?? LoadString(575, 16007, 15);
        public static string LoadText576() => StringCache[576] ?? LoadString(576, 16022, 39);
        /// <summary>
        /// Entries 577 to 585 are all short, with lengths 2, 2, 1, 2, 2, 1, 1, 5 and 1. Together
        /// they cover 16061 to 16078, just 17 positions for nine entries.
        /// </summary>
        public static string LoadText577() => StringCache[577] ?? LoadString(577, 16061, 2);
        public static string LoadText578() => StringCache[578] ?? LoadString(578, 16063, 2);
        public static string LoadText579() => StringCache[579] ?? LoadString(579, 16065, 1);
        public static string LoadText580() => StringCache[580] ?? LoadString(580, 16066, 2);
        public static string LoadText581() => StringCache[581] ?? LoadString(581, 16068, 2);
        /// <summary>
        /// Entries 582 and 583 are one position each, at 16070 and 16071, and entry 584 follows at
        /// 16072.
        /// </summary>
        public static string LoadText582() => StringCache[582] ?? LoadString(582, 16070, 1);
        public static string LoadText583() => StringCache[583] ?? LoadString(583, 16071, 1);
        public static string LoadText584() => StringCache[584] ?? LoadString(584, 16072, 5);
        /// <summary>
        /// One position at 16077 closes the short run. Entry 586 resumes with 19 positions from
        /// 16078.
        /// </summary>
        public static string LoadText585() => StringCache[585] ?? LoadString(585, 16077, 1);
        public static string LoadText586() => StringCache[586] ?? LoadString(586, 16078, 19);
        public static string LoadText587() => StringCache[587] ?? LoadString(587, 16097, 17);
        public static string LoadText588() => StringCache[588] ?? LoadString(588, 16114, 14);
        /// <summary>
        /// One position at 16128, computed as 16114 + 14 from entry 588.
        /// </summary>
        public static string LoadText589() => StringCache[589] ?? LoadString(589, 16128, 1);
        public static string LoadText590() => StringCache[590] ?? LoadString(590, 16129, 7);
        /// <summary>
        /// Start 16136 is 16129 + 7 from entry 590, and the 13 positions here end at 16149.
        /// </summary>
        public static string LoadText591() => StringCache[591] ?? LoadString(591, 16136, 13);
        public static string LoadText592() => StringCache[592] ?? LoadString(592, 16149, 7);
        public static string LoadText593() => StringCache[593] ?? LoadString(593, 16156, 17);
        public static string LoadText594() => StringCache[594] ?? LoadString(594, 16173, 30);
        public static string LoadText595() => StringCache[595] ?? LoadString(595, 16203, 50);
        /// <summary>
        /// Entries 596 to 598 take 16 positions each, starting at 16253, 16269 and 16285, and they
        /// end at 16301.
        /// </summary>
        public static string LoadText596() => StringCache[596] ?? LoadString(596, 16253, 16);
        public static string LoadText597() => StringCache[597] ?? LoadString(597, 16269, 16);
        public static string LoadText598() => StringCache[598] ?? LoadString(598, 16285, 16);
        public static string LoadText599() => StringCache[599] ?? LoadString(599, 16301, 19);
        public static string LoadText600() => StringCache[600] ?? LoadString(600, 16320, 50);
        public static string LoadText601() => StringCache[601] ?? LoadString(601, 16370, 16);
        public static string LoadText602() => StringCache[602] ?? LoadString(602, 16386, 33);
        /// <summary>
        /// Length 91 spans 16419 to 16510, with the start taken from 16386 + 33 of entry 602.
        /// </summary>
        public static string LoadText603() => StringCache[603] ?? LoadString(603, 16419, 91);
        public static string LoadText604() => StringCache[604] ?? LoadString(604, 16510, 18);
        public static string LoadText605() => StringCache[605] ?? LoadString(605, 16528, 16);
        public static string LoadText606() => StringCache[606] ?? LoadString(606, 16544, 16);
        /// <summary>
        /// Two positions at 16560. Entries 605 and 606 before it take 16 positions each, from
        /// 16528.
        /// </summary>
        public static string LoadText607() => StringCache[607] ?? LoadString(607, 16560, 2);
        public static string LoadText608() => StringCache[608] ?? LoadString(608, 16562, 40);
        /// <summary>
        /// Three positions, 16602 to 16605, directly before a run of four 40-position entries.
        /// </summary>
        public static string LoadText609() => StringCache[609] ?? LoadString(609, 16602, 3);
        /// <summary>
        /// Entries 610 to 613 take 40 positions each, starting at 16605, 16645, 16685 and 16725.
        /// The run ends at 16765, the start of entry 614.
        /// </summary>
        public static string LoadText610() => StringCache[610] ?? LoadString(610, 16605, 40);
        public static string LoadText611() => StringCache[611] ?? LoadString(611, 16645, 40);
        public static string LoadText612() => StringCache[612] ?? LoadString(612, 16685, 40);
        public static string LoadText613() => StringCache[613] ?? LoadString(613, 16725, 40);
        public static string LoadText614() => StringCache[614] ?? LoadString(614, 16765, 6);
        public static string LoadText615() => StringCache[615] ?? LoadString(615, 16771, 16);
        public static string LoadText616() => StringCache[616] ?? LoadString(616, 16787, 4);
        public static string LoadText617() => StringCache[617] ?? LoadString(617, 16791, 19);
        /// <summary>
        /// 34 positions, 16810 to 16844, with the start taken from 16791 + 19 of entry 617.
        /// </summary>
        public static string LoadText618() => StringCache[618] ?? LoadString(618, 16810, 34);
        public static string LoadText619() => StringCache[619] ?? LoadString(619, 16844, 7);
        public static string LoadText620() => StringCache[620] ?? LoadString(620, 16851, 33);
        public static string LoadText621() => StringCache[621] ?? LoadString(621, 16884, 19);
        public static string LoadText622() => StringCache[622] ?? LoadString(622, 16903, 27);
        public static string LoadText623() => StringCache[623] ?? LoadString(623, 16930, 42);
        /// <summary>
        /// Entries 624 and 625 take 122 and 115 positions and together span 16972 to 17209. After
        /// entry 625, no length in the list exceeds 31.
        /// </summary>
        public static string LoadText624() => StringCache[624] ?? LoadString(624, 16972, 122);
        public static string LoadText625() => StringCache[625] ?? LoadString(625, 17094, 115);
        public static string LoadText626() => StringCache[626] ?? LoadString(626, 17209, 6);
        public static string LoadText627() => StringCache[627] ?? LoadString(627, 17215, 4);
        public static string LoadText628() => StringCache[628] ?? LoadString(628, 17219, 13);
        /// <summary>
        /// From entry 626 onward, lengths stay between 4 and 31, so starts advance in small steps.
        /// Entry 629 takes 31 positions, from 17232 to 17263.
        /// </summary>
        public static string LoadText629() => StringCache[629] ?? LoadString(629, 17232, 31);
        public static string LoadText630() => StringCache[630] ?? LoadString(630, 17263, 12);
        public static string LoadText631() => StringCache[631] ?? LoadString(631, 17275, 19);
        public static string LoadText632() => StringCache[632] ?? LoadString(632, 17294, 17);
        public static string LoadText633() => StringCache[633] ?? LoadString(633, 17311, 21);
        public static string LoadText634() => StringCache[634] ?? LoadString(634, 17332, 13);
        /// <summary>
        /// Start 17345 is 17332 + 13 from entry 634, and the 26 positions here end at 17371.
        /// </summary>
        public static string LoadText635() => StringCache[635] ?? LoadString(635, 17345, 26);
        public static string LoadText636() => StringCache[636] ?? LoadString(636, 17371, 19);
        public static string LoadText637() => StringCache[637] ?? LoadString(637, 17390, 12);
        public static string LoadText638() => StringCache[638] ?? LoadString(638, 17402, 15);
        public static string LoadText639() => StringCache[639] ?? LoadString(639, 17417, 23);
        /// <summary>
        /// Start 17440 is 17417 + 23 from entry 639, and length 14 ends at 17454.
        /// </summary>
        public static string LoadText640() => StringCache[640] ?? LoadString(640, 17440, 14);
        public static string LoadText641() => StringCache[641] ?? LoadString(641, 17454, 23);
        public static string LoadText642() => StringCache[642] ?? LoadString(642, 17477, 15);
        public static string LoadText643() => StringCache[643] ?? LoadString(643, 17492, 21);
        public static string LoadText644() => StringCache[644] ?? LoadString(644, 17513, 17);
        public static string LoadText645() => StringCache[645] ?? LoadString(645, 17530, 21);
        public static string LoadText646() => StringCache[646] ?? LoadString(646, 17551, 26);
        public static string LoadText647() => StringCache[647] ?? LoadString(647, 17577, 23);
        public static string LoadText648() => StringCache[648] ?? LoadString(648, 17600, 16);
        public static string LoadText649() => StringCache[649] ?? LoadString(649, 17616, 22);
        /// <summary>
        /// 13 positions, 17638 to 17651, with the start taken from 17616 + 22 of entry 649.
        /// </summary>
        public static string LoadText650() => StringCache[650] ?? LoadString(650, 17638, 13);
        public static string LoadText651() => StringCache[651] ?? LoadString(651, 17651, 19);
        public static string LoadText652() => StringCache[652] ?? LoadString(652, 17670, 14);
        public static string LoadText653() => StringCache[653] ?? LoadString(653, 17684, 24);
        public static string LoadText654() => StringCache[654] ?? LoadString(654, 17708, 20);
        /// <summary>
        /// Length 15 runs from 17728 to 17743, with the start taken from 17708 + 20 of entry 654.
        /// </summary>
        public static string LoadText655() => StringCache[655] ?? LoadString(655, 17728, 15);
        public static string LoadText656() => StringCache[656] ?? LoadString(656, 17743, 23);
        public static string LoadText657() => StringCache[657] ?? LoadString(657, 17766, 15);
        public static string LoadText658() => StringCache[658] ?? LoadString(658, 17781, 24);
        public static string LoadText659() => StringCache[659] ?? LoadString(659, 17805, 15);
        /// <summary>
        /// 21 positions, 17820 to 17841.
        /// </summary>
        public static string LoadText660() => StringCache[660] ?? LoadString(660, 17820, 21);
        public static string LoadText661() => StringCache[661] ?? LoadString(661, 17841, 17);
        public static string LoadText662() => StringCache[662] ?? LoadString(662, 17858, 31);
        public static string LoadText663() => StringCache[663] ?? LoadString(663, 17889, 14);
        public static string LoadText664() => StringCache[664] ?? LoadString(664, 17903, 31);
        public static string LoadText665() => StringCache[665] ?? LoadString(665, 17934, 14);
        public static string LoadText666() => StringCache[666] ?? LoadString(666, 17948, 22);
        public static string LoadText667() => StringCache[667] ?? LoadString(667, 17970, 17);
        public static string LoadText668() => StringCache[668] ?? LoadString(668, 17987, 15);
        public static string LoadText669() => StringCache[669] ?? LoadString(669, 18002, 23);
        /// <summary>
        /// Start 18025 is 18002 + 23, and the end is 18042.
        /// </summary>
        public static string LoadText670() => StringCache[670] ?? LoadString(670, 18025, 17);
        public static string LoadText671() => StringCache[671] ?? LoadString(671, 18042, 29);
        public static string LoadText672() => StringCache[672] ?? LoadString(672, 18071, 15);
        public static string LoadText673() => StringCache[673] ?? LoadString(673, 18086, 22);
        public static string LoadText674() => StringCache[674] ?? LoadString(674, 18108, 20);
        public static string LoadText675() => StringCache[675] ?? LoadString(675, 18128, 24);
        public static string LoadText676() => StringCache[676] ?? LoadString(676, 18152, 28);
        public static string LoadText677() => StringCache[677] ?? LoadString(677, 18180, 14);
        public static string LoadText678() => StringCache[678] ?? LoadString(678, 18194, 24);
        public static string LoadText679() => StringCache[679] ?? LoadString(679, 18218, 19);
        /// <summary>
        /// Start 18237 is 18218 + 19 from entry 679, and the end is 18258.
        /// </summary>
        public static string LoadText680() => StringCache[680] ?? LoadString(680, 18237, 21);
        public static string LoadText681() => StringCache[681] ?? LoadString(681, 18258, 19);
        public static string LoadText682() => StringCache[682] ?? LoadString(682, 18277, 20);
        public static string LoadText683() => StringCache[683] ?? LoadString(683, 18297, 18);
        public static string LoadText684() => StringCache[684] ?? LoadString(684, 18315, 24);
        public static string LoadText685() => StringCache[685] ?? LoadString(685, 18339, 16);
        public static string LoadText686() => StringCache[686] ?? LoadString(686, 18355, 21);
        public static string LoadText687() => StringCache[687] ?? LoadString(687, 18376, 15);
        /// <summary>
        /// Six positions, 18391 to 18397, with the start taken from 18376 + 15 of entry 687.
        /// </summary>
        public static string LoadText688() => StringCache[688] ?? LoadString(688, 18391, 6);
        public static string LoadText689() => StringCache[689] ?? LoadString(689, 18397, 15);
        public static string LoadText690() => StringCache[690] ?? LoadString(690, 18412, 25);
        public static string LoadText691() => StringCache[691] ?? LoadString(691, 18437, 14);
        public static string LoadText692() => StringCache[692] ?? LoadString(692, 18451, 28);
        public static string LoadText693() => StringCache[693] ?? LoadString(693, 18479, 20);
        /// <summary>
        /// 30 positions, 18499 to 18529, close to the 31 that caps every length after entry 625.
        /// </summary>
        public static string LoadText694() => StringCache[694] ?? LoadString(694, 18499, 30);
        public static string LoadText695() => StringCache[695] ?? LoadString(695, 18529, 16);
        public static string LoadText696() => StringCache[696] ?? LoadString(696, 18545, 24);
        public static string LoadText697() => StringCache[697] ?? LoadString(697, 18569, 17);
        public static string LoadText698() => StringCache[698] ?? LoadString(698, 18586, 30);
        public static string LoadText699() => StringCache[699] ?? LoadString(699, 18616, 16);
        /// <summary>
        /// Entry 700 spans 18632 to 18658. From entry 423's start of 9929, the table has advanced
        /// 8729 positions by this point.
        /// </summary>
        public static string LoadText700() => StringCache[700] ?? LoadString(700, 18632, 26);
        public static string LoadText701() => StringCache[701] ?? LoadString(701, 18658, 15);
        public static string LoadText702() => StringCache[702] ?? LoadString(702, 18673, 18);
        public static string LoadText703() => StringCache[703] ?? LoadString(703, 18691, 25);
        public static string LoadText704() => StringCache[704] ?? LoadString(704, 18716, 22);
        public static string LoadText705() => StringCache[705] ?? LoadString(705, 18738, 11);
        public static string LoadText706() => StringCache[706] ?? LoadString(706, 18749, 26);
        public static string LoadText707() => StringCache[707] ?? LoadString(707, 18775, 10);
        public static string LoadText708() => StringCache[708] ?? LoadString(708, 18785, 20);
        public static string LoadText709() => StringCache[709] ?? LoadString(709, 18805, 12);
        public static string LoadText710() => StringCache[710] ?? LoadString(710, 18817, 20);
        /// <summary>
        /// Nine positions, 18837 to 18846, with the start taken from 18817 + 20 of entry 710.
        /// </summary>
        public static string LoadText711() => StringCache[711] ?? LoadString(711, 18837, 9);
        public static string LoadText712() => StringCache[712] ?? LoadString(712, 18846, 24);
        public static string LoadText713() => StringCache[713] ?? LoadString(713, 18870, 12);
        public static string LoadText714() => StringCache[714] ?? LoadString(714, 18882, 21);
        public static string LoadText715() => StringCache[715] ?? LoadString(715, 18903, 11);
        public static string LoadText716() => StringCache[716] ?? LoadString(716, 18914, 25);
        public static string LoadText717() => StringCache[717] ?? LoadString(717, 18939, 13);
        public static string LoadText718() => StringCache[718] ?? LoadString(718, 18952, 19);
        public static string LoadText719() => StringCache[719] ?? LoadString(719, 18971, 12);
        /// <summary>
        /// 23 positions, 18983 to 19006.
        /// </summary>
        public static string LoadText720() => StringCache[720] ?? LoadString(720, 18983, 23);
        public static string LoadText721() => StringCache[721] ?? LoadString(721, 19006, 13);
        public static string LoadText722() => StringCache[722] ?? LoadString(722, 19019, 19);
        public static string LoadText723() => StringCache[723] ?? LoadString(723, 19038, 10);
        public static string LoadText724() => StringCache[724] ?? LoadString(724, 19048, 24);
        public static string LoadText725() => StringCache[725] ?? LoadString(725, 19072, 10);
        public static string LoadText726() => StringCache[726] ?? LoadString(726, 19082, 21);
        public static string LoadText727() => StringCache[727] ?? LoadString(727, 19103, 12);
        public static string LoadText728() => StringCache[728] ?? LoadString(728, 19115, 29);
        public static string LoadText729() => StringCache[729] ?? LoadString(729, 19144, 14);
        /// <summary>
        /// Start 19158 is 19144 + 14, and the end is 19178.
        /// </summary>
        public static string LoadText730() => StringCache[730] ?? LoadString(730, 19158, 20);
        public static string LoadText731() => StringCache[731] ?? LoadString(731, 19178, 10);
        public static string LoadText732() => StringCache[732] ?? LoadString(732, 19188, 25);
        public static string LoadText733() => StringCache[733] ?? LoadString(733, 19213, 14);
        public static string LoadText734() => StringCache[734] ?? LoadString(734, 19227, 23);
        public static string LoadText735() => StringCache[735] ?? LoadString(735, 19250, 12);
        public static string LoadText736() => StringCache[736] ?? LoadString(736, 19262, 22);
        public static string LoadText737() => StringCache[737] ?? LoadString(737, 19284, 13);
        public static string LoadText738() => StringCache[738] ?? LoadString(738, 19297, 19);
        public static string LoadText739() => StringCache[739] ?? LoadString(739, 19316, 12);
        /// <summary>
        /// Start 19328 is 19316 + 12 from entry 739, and the end is 19344.
        /// </summary>
        public static string LoadText740() => StringCache[740] ?? LoadString(740, 19328, 16);
        public static string LoadText741() => StringCache[741] ?? LoadString(741, 19344, 24);
        public static string LoadText742() => StringCache[742] ?? LoadString(742, 19368, 17);
        public static string LoadText743() => StringCache[743] ?? LoadString(743, 19385, 23);
        public static string LoadText744() => StringCache[744] ?? LoadString(744, 19408, 11);
        public static string LoadText745() => StringCache[745] ?? LoadString(745, 19419, 18);
        public static string LoadText746() => StringCache[746] ?? LoadString(746, 19437, 12);
        public static string LoadText747() => StringCache[747] ?? LoadString(747, 19449, 21);
        public static string LoadText748() => StringCache[748] ?? LoadString(748, 19470, 11);
        public static string LoadText749() => StringCache[749] ?? LoadString(749, 19481, 16);
        /// <summary>
        /// Length 29 runs from 19497 to 19526.
        /// </summary>
        public static string LoadText750() => StringCache[750] ?? LoadString(750, 19497, 29);
        public static string LoadText751() => StringCache[751] ?? LoadString(751, 19526, 9);
        public static string LoadText752() => StringCache[752] ?? LoadString(752, 19535, 23);
        public static string LoadText753() => StringCache[753] ?? LoadString(753, 19558, 12);
        public static string LoadText754() => StringCache[754] ?? LoadString(754, 19570, 21);
        public static string LoadText755() => StringCache[755] ?? LoadString(755, 19591, 11);
        /// <summary>
        /// Ten positions, 19602 to 19612, with the start taken from 19591 + 11.
        /// </summary>
        public static string LoadText756() => StringCache[756] ?? LoadString(756, 19602, 10);
        public static string LoadText757() => StringCache[757] ?? LoadString(757, 19612, 19);
        public static string LoadText758() => StringCache[758] ?? LoadString(758, 19631, 13);
        public static string LoadText759() => StringCache[759] ?? LoadString(759, 19644, 19);
        /// <summary>
        /// 14 positions, 19663 to 19677.
        /// </summary>
        public static string LoadText760() => StringCache[760] ?? LoadString(760, 19663, 14);
        public static string LoadText761() => StringCache[761] ?? LoadString(761, 19677, 11);
        public static string LoadText762() => StringCache[762] ?? LoadString(762, 19688, 20);
        public static string LoadText763() => StringCache[763] ?? LoadString(763, 19708, 13);
        public static string LoadText764() => StringCache[764] ?? LoadString(764, 19721, 12);
        public static string LoadText765() => StringCache[765] ?? LoadString(765, 19733, 22);
        public static string LoadText766() => StringCache[766] ?? LoadString(766, 19755, 11);
        public static string LoadText767() => StringCache[767] ?? LoadString(767, 19766, 18);
        public static string LoadText768() => StringCache[768] ?? LoadString(768, 19784, 10);
        public static string LoadText769() => StringCache[769] ?? LoadString(769, 19794, 19);
        /// <summary>
        /// Entries 770 to 773 alternate between 16 and 25 positions, starting at 19813, 19829,
        /// 19854 and 19870, and they end at 19895.
        /// </summary>
        public static string LoadText770() => StringCache[770] ?? LoadString(770, 19813, 16);
        public static string LoadText771() => StringCache[771] ?? LoadString(771, 19829, 25);
        public static string LoadText772() => StringCache[772] ?? LoadString(772, 19854, 16);
        public static string LoadText773() => StringCache[773] ?? LoadString(773, 19870, 25);
        public static string LoadText774() => StringCache[774] ?? LoadString(774, 19895, 12);
        public static string LoadText775() => StringCache[775] ?? LoadString(775, 19907, 21);
        public static string LoadText776() => StringCache[776] ?? LoadString(776, 19928, 18);
        public static string LoadText777() => StringCache[777] ?? LoadString(777, 19946, 26);
        public static string LoadText778() => StringCache[778] ?? LoadString(778, 19972, 12);
        public static string LoadText779() => StringCache[779] ?? LoadString(779, 19984, 22);
        /// <summary>
        /// Start 20006 is 19984 + 22 from entry 779, and the end is 20021.
        /// </summary>
        public static string LoadText780() => StringCache[780] ?? LoadString(780, 20006, 15);
        public static string LoadText781() => StringCache[781] ?? LoadString(781, 20021, 20);
        public static string LoadText782() => StringCache[782] ?? LoadString(782, 20041, 19);
        public static string LoadText783() => StringCache[783] ?? LoadString(783, 20060, 24);
        public static string LoadText784() => StringCache[784] ?? LoadString(784, 20084, 18);
        public static string LoadText785() => StringCache[785] ?? LoadString(785, 20102, 18);
        public static string LoadText786() => StringCache[786] ?? LoadString(786, 20120, 28);
        public static string LoadText787() => StringCache[787] ?? LoadString(787, 20148, 18);
        public static string LoadText788() => StringCache[788] ?? LoadString(788, 20166, 26);
        public static string LoadText789() => StringCache[789] ?? LoadString(789, 20192, 16);
        /// <summary>
        /// 25 positions, 20208 to 20233.
        /// </summary>
        public static string LoadText790() => StringCache[790] ?? LoadString(790, 20208, 25);
        public static string LoadText791() => StringCache[791] ?? LoadString(791, 20233, 16);
        public static string LoadText792() => StringCache[792] ?? LoadString(792, 20249, 22);
        public static string LoadText793() => StringCache[793] ?? LoadString(793, 20271, 15);
        public static string LoadText794() => StringCache[794] ?? LoadString(794, 20286, 26);
        public static string LoadText795() => StringCache[795] ?? LoadString(795, 20312, 16);
        public static string LoadText796() => StringCache[796] ?? LoadString(796, 20328, 25);
        /// <summary>
        /// Entries 797 to 804 are 7, 10, 6, 10, 22, 9, 10 and 6 long. That adds 80 and covers 20353
        /// to 20433.
        /// </summary>
        public static string LoadText797() => StringCache[797] ?? LoadString(797, 20353, 7);
        public static string LoadText798() => StringCache[798] ?? LoadString(798, 20360, 10);
        public static string LoadText799() => StringCache[799] ?? LoadString(799, 20370, 6);
        public static string LoadText800() => StringCache[800] ?? LoadString(800, 20376, 10);
        public static string LoadText801() => StringCache[801] ?? LoadString(801, 20386, 22);
        public static string LoadText802() => StringCache[802] ?? LoadString(802, 20408, 9);
        public static string LoadText803() => StringCache[803] ?? LoadString(803, 20417, 10);
        public static string LoadText804() => StringCache[804] ?? LoadString(804, 20427, 6);
        /// <summary>
        /// Start 20433 is 20427 + 6 from entry 804, and the 16 positions here end at 20449.
        /// </summary>
        public static string LoadText805() => StringCache[805] ?? LoadString(805, 20433, 16);
        public static string LoadText806() => StringCache[806] ?? LoadString(806, 20449, 23);
        public static string LoadText807() => StringCache[807] ?? LoadString(807, 20472, 13);
        public static string LoadText808() => StringCache[808] ?? LoadString(808, 20485, 17);
        public static string LoadText809() => StringCache[809] ?? LoadString(809, 20502, 15);
        /// <summary>
        /// Length 28 runs from 20517 to 20545.
        /// </summary>
        public static string LoadText810() => StringCache[810] ?? LoadString(810, 20517, 28);
        public static string LoadText811() => StringCache[811] ?? LoadString(811, 20545, 13);
        public static string LoadText812() => StringCache[812] ?? LoadString(812, 20558, 15);
        public static string LoadText813() => StringCache[813] ?? LoadString(813, 20573, 21);
        public static string LoadText814() => StringCache[814] ?? LoadString(814, 20594, 15);
        public static string LoadText815() => StringCache[815] ?? LoadString(815, 20609, 13);
        public static string LoadText816() => StringCache[816] ?? LoadString(816, 20622, 17);
        public static string LoadText817() => StringCache[817] ?? LoadString(817, 20639, 15);
        public static string LoadText818() => StringCache[818] ?? LoadString(818, 20654, 17);
        public static string LoadText819() => StringCache[819] ?? LoadString(819, 20671, 15);
        /// <summary>
        /// Start 20686 is 20671 + 15 from entry 819, and the end is 20697.
        /// </summary>
        public static string LoadText820() => StringCache[820] ?? LoadString(820, 20686, 11);
        public static string LoadText821() => StringCache[821] ?? LoadString(821, 20697, 13);
        public static string LoadText822() => StringCache[822] ?? LoadString(822, 20710, 12);
        public static string LoadText823() => StringCache[823] ?? LoadString(823, 20722, 23);
        public static string LoadText824() => StringCache[824] ?? LoadString(824, 20745, 13);
        public static string LoadText825() => StringCache[825] ?? LoadString(825, 20758, 21);
        public static string LoadText826() => StringCache[826] ?? LoadString(826, 20779, 12);
        public static string LoadText827() => StringCache[827] ?? LoadString(827, 20791, 15);
        /// <summary>
        /// 30 positions, 20806 to 20836.
        /// </summary>
        public static string LoadText828() => StringCache[828] ?? LoadString(828, 20806, 30);
        public static string LoadText829() => StringCache[829] ?? LoadString(829, 20836, 13);
        public static string LoadText830() => StringCache[830] ?? LoadString(830, 20849, 16);
        public static string LoadText831() => StringCache[831] ?? LoadString(831, 20865, 23);
        public static string LoadText832() => StringCache[832] ?? LoadString(832, 20888, 12);
        public static string LoadText833() => StringCache[833] ?? LoadString(833, 20900, 19);
        /// <summary>
        /// Start 20919 is 20900 + 19, and the end is 20935.
        /// </summary>
        public static string LoadText834() => StringCache[834] ?? LoadString(834, 20919, 16);
        public static string LoadText835() => StringCache[835] ?? LoadString(835, 20935, 12);
        public static string LoadText836() => StringCache[836] ?? LoadString(836, 20947, 18);
        public static string LoadText837() => StringCache[837] ?? LoadString(837, 20965, 19);
        /// <summary>
        /// Length 29 spans 20984 to 21013.
        /// </summary>
        public static string LoadText838() => StringCache[838] ?? LoadString(838, 20984, 29);
        public static string LoadText839() => StringCache[839] ?? LoadString(839, 21013, 12);
        public static string LoadText840() => StringCache[840] ?? LoadString(840, 21025, 26);
        public static string LoadText841() => StringCache[841] ?? LoadString(841, 21051, 16);
        public static string LoadText842() => StringCache[842] ?? LoadString(842, 21067, 22);
        /// <summary>
        /// Start 21089 is 21067 + 22 from entry 842. Its end, 21106, is the start of the last
        /// accessor.
        /// </summary>
        public static string LoadText843() => StringCache[843] ?? LoadString(843, 21089, 17);
        /// <summary>
        /// The last entry ends at 21106 + 20 = 21126. Together the 422 entries cover 21126 − 9929 =
        /// 11197 positions with no gap or overlap. An accessor added after this one would start at
        /// 21126 to keep the back-to-back layout.
        /// </summary>
        public static string LoadText844() => StringCache[844] ?? LoadString(844, 21106, 20);
    }
}

/*
 * Hands out text by numeric id through 396 static accessors, ids 2045 to 2440, which share nothing
 * but StringCache and keep no state of their own, so they may be called in any order and any
 * number of times. Each one reads StringCache at its own id and, because ?? short-circuits, calls
 * LoadString only when that slot is null, passing the id and two numbers. Those numbers chain
 * through the whole run: every call's second argument equals the second plus the third argument of
 * the id just before it, from 39143 at id 2045 to 52925 + 5 = 52930 after id 2440.
 */
namespace App.Strings
{
    internal partial class StringTable
    {
        /// <summary>
        /// Takes no arguments and only reads StringCache, never writes it. The id 2045 appears in
        /// three places: the method name, the cache index and LoadString's first argument. In every
        /// accessor of this run the three agree, so a copied accessor needs all three edited
        /// together, or the slot it checks and the id it loads would differ. The method is public,
        /// but its class is internal, so it reaches no further than that class does.
        /// </summary>
        public static string GetText2045()
        {
            // StringCache[2045] is read once per call. A non-null value comes back unchanged and
            // LoadString is skipped, so the other two arguments matter only on a miss. If
            // LoadString itself returns null, the ?? expression passes that null on to the caller.
            // 39143 is the smallest second argument in the run, and adding the third, 28, gives
            // 39171, the second argument of GetText2046.
            return StringTable.StringCache[2045] ?? StringTable.LoadString(2045, 39143, 28);
        }

        public static string GetText2046()
        {
            // A trace of the chain: 39143 + 28 from the id before gives this 39171, and 39171 + 52
            // gives the 39223 used by GetText2047. Changing 52 here without shifting every later
            // second argument by the same difference would break that equality for all 394 ids
            // after this one.
            return StringTable.StringCache[2046] ?? StringTable.LoadString(2046, 39171, 52);
        }

        public static string GetText2047()
        {
            // 39223 + 31 = 39254 for GetText2048. The third argument is not derived from the id.
            // It is 31 here and 23 for the next id, and across the run it ranges from 1 to 429.
            return StringTable.StringCache[2047] ?? StringTable.LoadString(2047, 39223, 31);
        }

        public static string GetText2048()
        {
            // 39254 + 23 = 39277, which GetText2049 passes as its second argument.
            return StringTable.StringCache[2048] ?? StringTable.LoadString(2048, 39254, 23);
        }

        public static string GetText2049()
        {
            // When the slot already holds a string, that cached string is returned. It wins over
            // whatever LoadString would give, because the slot is read first and LoadString then
            // never runs, so nothing compares the two.
            return StringTable.StringCache[2049] ?? StringTable.LoadString(2049, 39277, 27);
        }

        public static string GetText2050()
        {
            // A short entry: with a third argument of 6, 39304 + 6 = 39310 becomes the second
            // argument of GetText2051. Short and long entries follow the same chain rule, and
            // nothing here branches on size.
            return StringTable.StringCache[2050] ?? StringTable.LoadString(2050, 39304, 6);
        }

        public static string GetText2051()
        {
            // 39310 + 44 = 39354. From here to GetText2060 the third arguments stay between 23 and
            // 53.
            return StringTable.StringCache[2051] ?? StringTable.LoadString(2051, 39310, 44);
        }

        public static string GetText2052()
        {
            return StringTable.StringCache[2052] ?? StringTable.LoadString(2052, 39354, 53);
        }

        public static string GetText2053()
        {
            return StringTable.StringCache[2053] ?? StringTable.LoadString(2053, 39407, 42);
        }

        public static string GetText2054()
        {
            return StringTable.StringCache[2054] ?? StringTable.LoadString(2054, 39449, 39);
        }

        public static string GetText2055()
        {
            return StringTable.StringCache[2055] ?? StringTable.LoadString(2055, 39488, 40);
        }

        public static string GetText2056()
        {
            // Over ids 2045 to 2055, the second argument grows from 39143 to the 39528 used here.
            // The difference, 39528 − 39143 = 385, equals the sum of those eleven third arguments
            // (28 + 52 + 31 + 23 + 27 + 6 + 44 + 53 + 42 + 39 + 40), as the chain predicts.
            return StringTable.StringCache[2056] ?? StringTable.LoadString(2056, 39528, 30);
        }

        public static string GetText2057()
        {
            return StringTable.StringCache[2057] ?? StringTable.LoadString(2057, 39558, 37);
        }

        public static string GetText2058()
        {
            return StringTable.StringCache[2058] ?? StringTable.LoadString(2058, 39595, 32);
        }

        public static string GetText2059()
        {
            return StringTable.StringCache[2059] ?? StringTable.LoadString(2059, 39627, 24);
        }

        public static string GetText2060()
        {
            return StringTable.StringCache[2060] ?? StringTable.LoadString(2060, 39651, 23);
        }

        public static string GetText2061()
        {
            // Third argument 7, so GetText2062 gets 39674 + 7 = 39681.
            return StringTable.StringCache[2061] ?? StringTable.LoadString(2061, 39674, 7);
        }

        public static string GetText2062()
        {
            return StringTable.StringCache[2062] ?? StringTable.LoadString(2062, 39681, 24);
        }

        public static string GetText2063()
        {
            // GetText2050 and GetText2063 both pass 6 as the third argument, but their second
            // arguments differ, 39304 and 39705. Equal third arguments therefore never make two
            // calls identical. Here 39705 + 6 = 39711 goes to GetText2064.
            return StringTable.StringCache[2063] ?? StringTable.LoadString(2063, 39705, 6);
        }

        public static string GetText2064()
        {
            return StringTable.StringCache[2064] ?? StringTable.LoadString(2064, 39711, 42);
        }

        public static string GetText2065()
        {
            return StringTable.StringCache[2065] ?? StringTable.LoadString(2065, 39753, 10);
        }

        public static string GetText2066()
        {
            return StringTable.StringCache[2066] ?? StringTable.LoadString(2066, 39763, 17);
        }

        public static string GetText2067()
        {
            // GetText2067 and GetText2068 both pass 16, stepping 39780 + 16 = 39796 and then 39796
            // + 16 = 39812 for GetText2069.
            return StringTable.StringCache[2067] ?? StringTable.LoadString(2067, 39780, 16);
        }

        public static string GetText2068()
        {
            return StringTable.StringCache[2068] ?? StringTable.LoadString(2068, 39796, 16);
        }

        public static string GetText2069()
        {
            return StringTable.StringCache[2069] ?? StringTable.LoadString(2069, 39812, 14);
        }

        public static string GetText2070()
        {
            return StringTable.StringCache[2070] ?? StringTable.LoadString(2070, 39826, 26);
        }

        public static string GetText2071()
        {
            return StringTable.StringCache[2071] ?? StringTable.LoadString(2071, 39852, 14);
        }

        public static string GetText2072()
        {
            return StringTable.StringCache[2072] ?? StringTable.LoadString(2072, 39866, 25);
        }

        public static string GetText2073()
        {
            return StringTable.StringCache[2073] ?? StringTable.LoadString(2073, 39891, 14);
        }

        public static string GetText2074()
        {
            return StringTable.StringCache[2074] ?? StringTable.LoadString(2074, 39905, 19);
        }

        public static string GetText2075()
        {
            return StringTable.StringCache[2075] ?? StringTable.LoadString(2075, 39924, 16);
        }

        public static string GetText2076()
        {
            // The third argument jumps to 120 here, and 39940 + 120 = 40060 is what GetText2077
            // passes. A large value moves every later second argument exactly as a small one does.
            return StringTable.StringCache[2076] ?? StringTable.LoadString(2076, 39940, 120);
        }

        public static string GetText2077()
        {
            return StringTable.StringCache[2077] ?? StringTable.LoadString(2077, 40060, 15);
        }

        public static string GetText2078()
        {
            return StringTable.StringCache[2078] ?? StringTable.LoadString(2078, 40075, 35);
        }

        public static string GetText2079()
        {
            return StringTable.StringCache[2079] ?? StringTable.LoadString(2079, 40110, 19);
        }

        public static string GetText2080()
        {
            // At 395, this is the second-largest third argument in the run, after 429 at
            // GetText2365. 40129 + 395 = 40524 becomes the second argument of GetText2081.
            return StringTable.StringCache[2080] ?? StringTable.LoadString(2080, 40129, 395);
        }

        public static string GetText2081()
        {
            return StringTable.StringCache[2081] ?? StringTable.LoadString(2081, 40524, 20);
        }

        public static string GetText2082()
        {
            return StringTable.StringCache[2082] ?? StringTable.LoadString(2082, 40544, 21);
        }

        public static string GetText2083()
        {
            return StringTable.StringCache[2083] ?? StringTable.LoadString(2083, 40565, 28);
        }

        public static string GetText2084()
        {
            return StringTable.StringCache[2084] ?? StringTable.LoadString(2084, 40593, 20);
        }

        public static string GetText2085()
        {
            return StringTable.StringCache[2085] ?? StringTable.LoadString(2085, 40613, 6);
        }

        public static string GetText2086()
        {
            // 40619 + 60 = 40679 for GetText2087. Editing any single number in a call changes only
            // what that call passes on a cache miss; the chain lives only in these literals, so
            // later accessors are not recomputed from it.
            return StringTable.StringCache[2086] ?? StringTable.LoadString(2086, 40619, 60);
        }

        public static string GetText2087()
        {
            return StringTable.StringCache[2087] ?? StringTable.LoadString(2087, 40679, 16);
        }

        public static string GetText2088()
        {
            return StringTable.StringCache[2088] ?? StringTable.LoadString(2088, 40695, 14);
        }

        public static string GetText2089()
        {
            return StringTable.StringCache[2089] ?? StringTable.LoadString(2089, 40709, 38);
        }

        public static string GetText2090()
        {
            // 40747 + 64 = 40811 for GetText2091.
            return StringTable.StringCache[2090] ?? StringTable.LoadString(2090, 40747, 64);
        }

        public static string GetText2091()
        {
            return StringTable.StringCache[2091] ?? StringTable.LoadString(2091, 40811, 18);
        }

        public static string GetText2092()
        {
            return StringTable.StringCache[2092] ?? StringTable.LoadString(2092, 40829, 19);
        }

        public static string GetText2093()
        {
            return StringTable.StringCache[2093] ?? StringTable.LoadString(2093, 40848, 12);
        }

        public static string GetText2094()
        {
            return StringTable.StringCache[2094] ?? StringTable.LoadString(2094, 40860, 11);
        }

        public static string GetText2095()
        {
            return StringTable.StringCache[2095] ?? StringTable.LoadString(2095, 40871, 42);
        }

        public static string GetText2096()
        {
            return StringTable.StringCache[2096] ?? StringTable.LoadString(2096, 40913, 17);
        }

        public static string GetText2097()
        {
            return StringTable.StringCache[2097] ?? StringTable.LoadString(2097, 40930, 11);
        }

        public static string GetText2098()
        {
            // 40941 + 56 = 40997, which GetText2099 uses with its own third argument of 4.
            return StringTable.StringCache[2098] ?? StringTable.LoadString(2098, 40941, 56);
        }

        public static string GetText2099()
        {
            // 40997 + 4 = 41001 for GetText2100. The 55 ids from 2045 to 2099 together span 41001
            // − 39143 = 1858 of the range the second argument covers.
            return StringTable.StringCache[2099] ?? StringTable.LoadString(2099, 40997, 4);
        }

        public static string GetText2100()
        {
            return StringTable.StringCache[2100] ?? StringTable.LoadString(2100, 41001, 44);
        }

        public static string GetText2101()
        {
            return StringTable.StringCache[2101] ?? StringTable.LoadString(2101, 41045, 46);
        }

        public static string GetText2102()
        {
            // 41091 + 67 = 41158 for GetText2103. Ids 2100 to 2107 all pass third arguments
            // between 40 and 67.
            return StringTable.StringCache[2102] ?? StringTable.LoadString(2102, 41091, 67);
        }

        public static string GetText2103()
        {
            return StringTable.StringCache[2103] ?? StringTable.LoadString(2103, 41158, 52);
        }

        public static string GetText2104()
        {
            return StringTable.StringCache[2104] ?? StringTable.LoadString(2104, 41210, 45);
        }

        public static string GetText2105()
        {
            return StringTable.StringCache[2105] ?? StringTable.LoadString(2105, 41255, 46);
        }

        public static string GetText2106()
        {
            return StringTable.StringCache[2106] ?? StringTable.LoadString(2106, 41301, 45);
        }

        public static string GetText2107()
        {
            return StringTable.StringCache[2107] ?? StringTable.LoadString(2107, 41346, 40);
        }

        public static string GetText2108()
        {
            // A short entry at 5: 41386 + 5 = 41391 for GetText2109.
            return StringTable.StringCache[2108] ?? StringTable.LoadString(2108, 41386, 5);
        }

        public static string GetText2109()
        {
            return StringTable.StringCache[2109] ?? StringTable.LoadString(2109, 41391, 33);
        }

        public static string GetText2110()
        {
            return StringTable.StringCache[2110] ?? StringTable.LoadString(2110, 41424, 18);
        }

        public static string GetText2111()
        {
            // At 109, the third argument here is larger than any since GetText2080. 41442 + 109 =
            // 41551 becomes the second argument of GetText2112.
            return StringTable.StringCache[2111] ?? StringTable.LoadString(2111, 41442, 109);
        }

        public static string GetText2112()
        {
            return StringTable.StringCache[2112] ?? StringTable.LoadString(2112, 41551, 39);
        }

        public static string GetText2113()
        {
            return StringTable.StringCache[2113] ?? StringTable.LoadString(2113, 41590, 8);
        }

        public static string GetText2114()
        {
            return StringTable.StringCache[2114] ?? StringTable.LoadString(2114, 41598, 5);
        }

        public static string GetText2115()
        {
            return StringTable.StringCache[2115] ?? StringTable.LoadString(2115, 41603, 10);
        }

        public static string GetText2116()
        {
            return StringTable.StringCache[2116] ?? StringTable.LoadString(2116, 41613, 8);
        }

        public static string GetText2117()
        {
            return StringTable.StringCache[2117] ?? StringTable.LoadString(2117, 41621, 20);
        }

        public static string GetText2118()
        {
            return StringTable.StringCache[2118] ?? StringTable.LoadString(2118, 41641, 17);
        }

        public static string GetText2119()
        {
            return StringTable.StringCache[2119] ?? StringTable.LoadString(2119, 41658, 49);
        }

        public static string GetText2120()
        {
            return StringTable.StringCache[2120] ?? StringTable.LoadString(2120, 41707, 8);
        }

        public static string GetText2121()
        {
            // 41715 + 77 = 41792, and GetText2122 then adds only 4 to reach 41796.
            return StringTable.StringCache[2121] ?? StringTable.LoadString(2121, 41715, 77);
        }

        public static string GetText2122()
        {
            return StringTable.StringCache[2122] ?? StringTable.LoadString(2122, 41792, 4);
        }

        public static string GetText2123()
        {
            return StringTable.StringCache[2123] ?? StringTable.LoadString(2123, 41796, 10);
        }

        public static string GetText2124()
        {
            return StringTable.StringCache[2124] ?? StringTable.LoadString(2124, 41806, 21);
        }

        public static string GetText2125()
        {
            return StringTable.StringCache[2125] ?? StringTable.LoadString(2125, 41827, 7);
        }

        public static string GetText2126()
        {
            return StringTable.StringCache[2126] ?? StringTable.LoadString(2126, 41834, 19);
        }

        public static string GetText2127()
        {
            return StringTable.StringCache[2127] ?? StringTable.LoadString(2127, 41853, 10);
        }

        public static string GetText2128()
        {
            return StringTable.StringCache[2128] ?? StringTable.LoadString(2128, 41863, 19);
        }

        public static string GetText2129()
        {
            // From here to GetText2143 the third arguments are small, mostly single digits, with
            // 29 at GetText2131 and 11 at GetText2137 as the exceptions. The whole stretch of 15
            // ids spans only 42003 − 41882 = 121.
            return StringTable.StringCache[2129] ?? StringTable.LoadString(2129, 41882, 8);
        }

        public static string GetText2130()
        {
            return StringTable.StringCache[2130] ?? StringTable.LoadString(2130, 41890, 5);
        }

        public static string GetText2131()
        {
            return StringTable.StringCache[2131] ?? StringTable.LoadString(2131, 41895, 29);
        }

        public static string GetText2132()
        {
            return StringTable.StringCache[2132] ?? StringTable.LoadString(2132, 41924, 8);
        }

        public static string GetText2133()
        {
            // 3 is the smallest third argument in that stretch: 41932 + 3 = 41935 for GetText2134.
            return StringTable.StringCache[2133] ?? StringTable.LoadString(2133, 41932, 3);
        }

        public static string GetText2134()
        {
            return StringTable.StringCache[2134] ?? StringTable.LoadString(2134, 41935, 4);
        }

        public static string GetText2135()
        {
            return StringTable.StringCache[2135] ?? StringTable.LoadString(2135, 41939, 8);
        }

        public static string GetText2136()
        {
            return StringTable.StringCache[2136] ?? StringTable.LoadString(2136, 41947, 4);
        }

        public static string GetText2137()
        {
            return StringTable.StringCache[2137] ?? StringTable.LoadString(2137, 41951, 11);
        }

        public static string GetText2138()
        {
            return StringTable.StringCache[2138] ?? StringTable.LoadString(2138, 41962, 8);
        }

        public static string GetText2139()
        {
            return StringTable.StringCache[2139] ?? StringTable.LoadString(2139, 41970, 8);
        }

        public static string GetText2140()
        {
            return StringTable.StringCache[2140] ?? StringTable.LoadString(2140, 41978, 6);
        }

        public static string GetText2141()
        {
            return StringTable.StringCache[2141] ?? StringTable.LoadString(2141, 41984, 6);
        }

        public static string GetText2142()
        {
            return StringTable.StringCache[2142] ?? StringTable.LoadString(2142, 41990, 8);
        }

        public static string GetText2143()
        {
            return StringTable.StringCache[2143] ?? StringTable.LoadString(2143, 41998, 5);
        }

        public static string GetText2144()
        {
            // 42003 + 46 = 42049, and GetText2145 then adds 77 to reach 42126.
            return StringTable.StringCache[2144] ?? StringTable.LoadString(2144, 42003, 46);
        }

        public static string GetText2145()
        {
            return StringTable.StringCache[2145] ?? StringTable.LoadString(2145, 42049, 77);
        }

        public static string GetText2146()
        {
            return StringTable.StringCache[2146] ?? StringTable.LoadString(2146, 42126, 32);
        }

        public static string GetText2147()
        {
            return StringTable.StringCache[2147] ?? StringTable.LoadString(2147, 42158, 6);
        }

        public static string GetText2148()
        {
            // 42164 + 50 = 42214 for GetText2149.
            return StringTable.StringCache[2148] ?? StringTable.LoadString(2148, 42164, 50);
        }

        public static string GetText2149()
        {
            return StringTable.StringCache[2149] ?? StringTable.LoadString(2149, 42214, 6);
        }

        public static string GetText2150()
        {
            return StringTable.StringCache[2150] ?? StringTable.LoadString(2150, 42220, 15);
        }

        public static string GetText2151()
        {
            return StringTable.StringCache[2151] ?? StringTable.LoadString(2151, 42235, 33);
        }

        public static string GetText2152()
        {
            return StringTable.StringCache[2152] ?? StringTable.LoadString(2152, 42268, 49);
        }

        public static string GetText2153()
        {
            return StringTable.StringCache[2153] ?? StringTable.LoadString(2153, 42317, 41);
        }

        public static string GetText2154()
        {
            return StringTable.StringCache[2154] ?? StringTable.LoadString(2154, 42358, 25);
        }

        public static string GetText2155()
        {
            // 42383 + 43 = 42426. The next three ids pass 6, 4 and 7, reaching 42443 by
            // GetText2159.
            return StringTable.StringCache[2155] ?? StringTable.LoadString(2155, 42383, 43);
        }

        public static string GetText2156()
        {
            return StringTable.StringCache[2156] ?? StringTable.LoadString(2156, 42426, 6);
        }

        public static string GetText2157()
        {
            return StringTable.StringCache[2157] ?? StringTable.LoadString(2157, 42432, 4);
        }

        public static string GetText2158()
        {
            return StringTable.StringCache[2158] ?? StringTable.LoadString(2158, 42436, 7);
        }

        public static string GetText2159()
        {
            return StringTable.StringCache[2159] ?? StringTable.LoadString(2159, 42443, 11);
        }

        public static string GetText2160()
        {
            return StringTable.StringCache[2160] ?? StringTable.LoadString(2160, 42454, 14);
        }

        public static string GetText2161()
        {
            return StringTable.StringCache[2161] ?? StringTable.LoadString(2161, 42468, 10);
        }

        public static string GetText2162()
        {
            return StringTable.StringCache[2162] ?? StringTable.LoadString(2162, 42478, 8);
        }

        public static string GetText2163()
        {
            return StringTable.StringCache[2163] ?? StringTable.LoadString(2163, 42486, 31);
        }

        public static string GetText2164()
        {
            // 42517 + 39 = 42556 for GetText2165.
            return StringTable.StringCache[2164] ?? StringTable.LoadString(2164, 42517, 39);
        }

        public static string GetText2165()
        {
            return StringTable.StringCache[2165] ?? StringTable.LoadString(2165, 42556, 10);
        }

        public static string GetText2166()
        {
            return StringTable.StringCache[2166] ?? StringTable.LoadString(2166, 42566, 43);
        }

        public static string GetText2167()
        {
            return StringTable.StringCache[2167] ?? StringTable.LoadString(2167, 42609, 6);
        }

        public static string GetText2168()
        {
            return StringTable.StringCache[2168] ?? StringTable.LoadString(2168, 42615, 12);
        }

        public static string GetText2169()
        {
            return StringTable.StringCache[2169] ?? StringTable.LoadString(2169, 42627, 16);
        }

        public static string GetText2170()
        {
            return StringTable.StringCache[2170] ?? StringTable.LoadString(2170, 42643, 11);
        }

        public static string GetText2171()
        {
            return StringTable.StringCache[2171] ?? StringTable.LoadString(2171, 42654, 18);
        }

        public static string GetText2172()
        {
            return StringTable.StringCache[2172] ?? StringTable.LoadString(2172, 42672, 11);
        }

        public static string GetText2173()
        {
            // 113 here: 42683 + 113 = 42796 for GetText2174. The next four ids pass 11, 11, 9 and
            // 11, reaching 42838 at GetText2178.
            return StringTable.StringCache[2173] ?? StringTable.LoadString(2173, 42683, 113);
        }

        public static string GetText2174()
        {
            return StringTable.StringCache[2174] ?? StringTable.LoadString(2174, 42796, 11);
        }

        public static string GetText2175()
        {
            return StringTable.StringCache[2175] ?? StringTable.LoadString(2175, 42807, 11);
        }

        public static string GetText2176()
        {
            return StringTable.StringCache[2176] ?? StringTable.LoadString(2176, 42818, 9);
        }

        public static string GetText2177()
        {
            return StringTable.StringCache[2177] ?? StringTable.LoadString(2177, 42827, 11);
        }

        public static string GetText2178()
        {
            return StringTable.StringCache[2178] ?? StringTable.LoadString(2178, 42838, 34);
        }

        public static string GetText2179()
        {
            return StringTable.StringCache[2179] ?? StringTable.LoadString(2179, 42872, 13);
        }

        public static string GetText2180()
        {
            return StringTable.StringCache[2180] ?? StringTable.LoadString(2180, 42885, 13);
        }

        public static string GetText2181()
        {
            return StringTable.StringCache[2181] ?? StringTable.LoadString(2181, 42898, 12);
        }

        public static string GetText2182()
        {
            // Third argument 2, among the smallest in the run: 42910 + 2 = 42912 for GetText2183.
            return StringTable.StringCache[2182] ?? StringTable.LoadString(2182, 42910, 2);
        }

        public static string GetText2183()
        {
            return StringTable.StringCache[2183] ?? StringTable.LoadString(2183, 42912, 13);
        }

        public static string GetText2184()
        {
            return StringTable.StringCache[2184] ?? StringTable.LoadString(2184, 42925, 13);
        }

        public static string GetText2185()
        {
            return StringTable.StringCache[2185] ?? StringTable.LoadString(2185, 42938, 12);
        }

        public static string GetText2186()
        {
            return StringTable.StringCache[2186] ?? StringTable.LoadString(2186, 42950, 11);
        }

        public static string GetText2187()
        {
            // 42961 + 63 = 43024 for GetText2188.
            return StringTable.StringCache[2187] ?? StringTable.LoadString(2187, 42961, 63);
        }

        public static string GetText2188()
        {
            return StringTable.StringCache[2188] ?? StringTable.LoadString(2188, 43024, 11);
        }

        public static string GetText2189()
        {
            return StringTable.StringCache[2189] ?? StringTable.LoadString(2189, 43035, 15);
        }

        public static string GetText2190()
        {
            return StringTable.StringCache[2190] ?? StringTable.LoadString(2190, 43050, 11);
        }

        public static string GetText2191()
        {
            return StringTable.StringCache[2191] ?? StringTable.LoadString(2191, 43061, 11);
        }

        public static string GetText2192()
        {
            return StringTable.StringCache[2192] ?? StringTable.LoadString(2192, 43072, 13);
        }

        public static string GetText2193()
        {
            return StringTable.StringCache[2193] ?? StringTable.LoadString(2193, 43085, 23);
        }

        public static string GetText2194()
        {
            return StringTable.StringCache[2194] ?? StringTable.LoadString(2194, 43108, 11);
        }

        public static string GetText2195()
        {
            // 237 is the fourth-largest third argument in the run, after 429, 395 and 276. 43119 +
            // 237 = 43356 becomes the second argument of GetText2196.
            return StringTable.StringCache[2195] ?? StringTable.LoadString(2195, 43119, 237);
        }

        public static string GetText2196()
        {
            return StringTable.StringCache[2196] ?? StringTable.LoadString(2196, 43356, 66);
        }

        public static string GetText2197()
        {
            return StringTable.StringCache[2197] ?? StringTable.LoadString(2197, 43422, 15);
        }

        public static string GetText2198()
        {
            return StringTable.StringCache[2198] ?? StringTable.LoadString(2198, 43437, 33);
        }

        public static string GetText2199()
        {
            return StringTable.StringCache[2199] ?? StringTable.LoadString(2199, 43470, 31);
        }

        public static string GetText2200()
        {
            return StringTable.StringCache[2200] ?? StringTable.LoadString(2200, 43501, 65);
        }

        public static string GetText2201()
        {
            return StringTable.StringCache[2201] ?? StringTable.LoadString(2201, 43566, 34);
        }

        public static string GetText2202()
        {
            return StringTable.StringCache[2202] ?? StringTable.LoadString(2202, 43600, 12);
        }

        public static string GetText2203()
        {
            return StringTable.StringCache[2203] ?? StringTable.LoadString(2203, 43612, 32);
        }

        public static string GetText2204()
        {
            return StringTable.StringCache[2204] ?? StringTable.LoadString(2204, 43644, 24);
        }

        public static string GetText2205()
        {
            // 43668 + 80 = 43748 for GetText2206.
            return StringTable.StringCache[2205] ?? StringTable.LoadString(2205, 43668, 80);
        }

        public static string GetText2206()
        {
            return StringTable.StringCache[2206] ?? StringTable.LoadString(2206, 43748, 22);
        }

        public static string GetText2207()
        {
            return StringTable.StringCache[2207] ?? StringTable.LoadString(2207, 43770, 30);
        }

        public static string GetText2208()
        {
            return StringTable.StringCache[2208] ?? StringTable.LoadString(2208, 43800, 22);
        }

        public static string GetText2209()
        {
            return StringTable.StringCache[2209] ?? StringTable.LoadString(2209, 43822, 15);
        }

        public static string GetText2210()
        {
            return StringTable.StringCache[2210] ?? StringTable.LoadString(2210, 43837, 15);
        }

        public static string GetText2211()
        {
            return StringTable.StringCache[2211] ?? StringTable.LoadString(2211, 43852, 27);
        }

        public static string GetText2212()
        {
            return StringTable.StringCache[2212] ?? StringTable.LoadString(2212, 43879, 44);
        }

        public static string GetText2213()
        {
            return StringTable.StringCache[2213] ?? StringTable.LoadString(2213, 43923, 66);
        }

        public static string GetText2214()
        {
            return StringTable.StringCache[2214] ?? StringTable.LoadString(2214, 43989, 21);
        }

        public static string GetText2215()
        {
            // 2 here and 3 in GetText2216 step the chain 44010 + 2 = 44012, then 44012 + 3 =
            // 44015.
            return StringTable.StringCache[2215] ?? StringTable.LoadString(2215, 44010, 2);
        }

        public static string GetText2216()
        {
            return StringTable.StringCache[2216] ?? StringTable.LoadString(2216, 44012, 3);
        }

        public static string GetText2217()
        {
            return StringTable.StringCache[2217] ?? StringTable.LoadString(2217, 44015, 19);
        }

        public static string GetText2218()
        {
            return StringTable.StringCache[2218] ?? StringTable.LoadString(2218, 44034, 7);
        }

        public static string GetText2219()
        {
            return StringTable.StringCache[2219] ?? StringTable.LoadString(2219, 44041, 21);
        }

        public static string GetText2220()
        {
            return StringTable.StringCache[2220] ?? StringTable.LoadString(2220, 44062, 25);
        }

        public static string GetText2221()
        {
            return StringTable.StringCache[2221] ?? StringTable.LoadString(2221, 44087, 7);
        }

        public static string GetText2222()
        {
            return StringTable.StringCache[2222] ?? StringTable.LoadString(2222, 44094, 6);
        }

        public static string GetText2223()
        {
            return StringTable.StringCache[2223] ?? StringTable.LoadString(2223, 44100, 9);
        }

        public static string GetText2224()
        {
            return StringTable.StringCache[2224] ?? StringTable.LoadString(2224, 44109, 37);
        }

        public static string GetText2225()
        {
            return StringTable.StringCache[2225] ?? StringTable.LoadString(2225, 44146, 28);
        }

        public static string GetText2226()
        {
            return StringTable.StringCache[2226] ?? StringTable.LoadString(2226, 44174, 14);
        }

        public static string GetText2227()
        {
            // 44188 + 62 = 44250, and GetText2228 then adds 59 to reach 44309.
            return StringTable.StringCache[2227] ?? StringTable.LoadString(2227, 44188, 62);
        }

        public static string GetText2228()
        {
            return StringTable.StringCache[2228] ?? StringTable.LoadString(2228, 44250, 59);
        }

        public static string GetText2229()
        {
            return StringTable.StringCache[2229] ?? StringTable.LoadString(2229, 44309, 6);
        }

        public static string GetText2230()
        {
            return StringTable.StringCache[2230] ?? StringTable.LoadString(2230, 44315, 55);
        }

        public static string GetText2231()
        {
            return StringTable.StringCache[2231] ?? StringTable.LoadString(2231, 44370, 66);
        }

        public static string GetText2232()
        {
            return StringTable.StringCache[2232] ?? StringTable.LoadString(2232, 44436, 52);
        }

        public static string GetText2233()
        {
            return StringTable.StringCache[2233] ?? StringTable.LoadString(2233, 44488, 27);
        }

        public static string GetText2234()
        {
            return StringTable.StringCache[2234] ?? StringTable.LoadString(2234, 44515, 12);
        }

        public static string GetText2235()
        {
            return StringTable.StringCache[2235] ?? StringTable.LoadString(2235, 44527, 9);
        }

        public static string GetText2236()
        {
            return StringTable.StringCache[2236] ?? StringTable.LoadString(2236, 44536, 24);
        }

        public static string GetText2237()
        {
            return StringTable.StringCache[2237] ?? StringTable.LoadString(2237, 44560, 40);
        }

        public static string GetText2238()
        {
            // 44600 + 75 = 44675 for GetText2239.
            return StringTable.StringCache[2238] ?? StringTable.LoadString(2238, 44600, 75);
        }

        public static string GetText2239()
        {
            return StringTable.StringCache[2239] ?? StringTable.LoadString(2239, 44675, 38);
        }

        public static string GetText2240()
        {
            return StringTable.StringCache[2240] ?? StringTable.LoadString(2240, 44713, 23);
        }

        public static string GetText2241()
        {
            return StringTable.StringCache[2241] ?? StringTable.LoadString(2241, 44736, 25);
        }

        public static string GetText2242()
        {
            return StringTable.StringCache[2242] ?? StringTable.LoadString(2242, 44761, 57);
        }

        public static string GetText2243()
        {
            return StringTable.StringCache[2243] ?? StringTable.LoadString(2243, 44818, 51);
        }

        public static string GetText2244()
        {
            return StringTable.StringCache[2244] ?? StringTable.LoadString(2244, 44869, 21);
        }

        public static string GetText2245()
        {
            return StringTable.StringCache[2245] ?? StringTable.LoadString(2245, 44890, 17);
        }

        public static string GetText2246()
        {
            return StringTable.StringCache[2246] ?? StringTable.LoadString(2246, 44907, 41);
        }

        public static string GetText2247()
        {
            return StringTable.StringCache[2247] ?? StringTable.LoadString(2247, 44948, 21);
        }

        public static string GetText2248()
        {
            return StringTable.StringCache[2248] ?? StringTable.LoadString(2248, 44969, 17);
        }

        public static string GetText2249()
        {
            // 44986 + 41 = 45027 for GetText2250. GetText2246 and GetText2249 both pass 41, and
            // GetText2247 and GetText2248 repeat the 21 and 17 of GetText2244 and GetText2245, yet
            // the chain still gives each its own second argument.
            return StringTable.StringCache[2249] ?? StringTable.LoadString(2249, 44986, 41);
        }

        public static string GetText2250()
        {
            return StringTable.StringCache[2250] ?? StringTable.LoadString(2250, 45027, 8);
        }

        public static string GetText2251()
        {
            return StringTable.StringCache[2251] ?? StringTable.LoadString(2251, 45035, 20);
        }

        public static string GetText2252()
        {
            return StringTable.StringCache[2252] ?? StringTable.LoadString(2252, 45055, 20);
        }

        public static string GetText2253()
        {
            return StringTable.StringCache[2253] ?? StringTable.LoadString(2253, 45075, 9);
        }

        public static string GetText2254()
        {
            return StringTable.StringCache[2254] ?? StringTable.LoadString(2254, 45084, 13);
        }

        public static string GetText2255()
        {
            return StringTable.StringCache[2255] ?? StringTable.LoadString(2255, 45097, 11);
        }

        public static string GetText2256()
        {
            return StringTable.StringCache[2256] ?? StringTable.LoadString(2256, 45108, 11);
        }

        public static string GetText2257()
        {
            return StringTable.StringCache[2257] ?? StringTable.LoadString(2257, 45119, 9);
        }

        public static string GetText2258()
        {
            // 45128 + 3 = 45131 for GetText2259.
            return StringTable.StringCache[2258] ?? StringTable.LoadString(2258, 45128, 3);
        }

        public static string GetText2259()
        {
            return StringTable.StringCache[2259] ?? StringTable.LoadString(2259, 45131, 41);
        }

        public static string GetText2260()
        {
            return StringTable.StringCache[2260] ?? StringTable.LoadString(2260, 45172, 6);
        }

        public static string GetText2261()
        {
            return StringTable.StringCache[2261] ?? StringTable.LoadString(2261, 45178, 41);
        }

        public static string GetText2262()
        {
            return StringTable.StringCache[2262] ?? StringTable.LoadString(2262, 45219, 16);
        }

        public static string GetText2263()
        {
            return StringTable.StringCache[2263] ?? StringTable.LoadString(2263, 45235, 32);
        }

        public static string GetText2264()
        {
            return StringTable.StringCache[2264] ?? StringTable.LoadString(2264, 45267, 60);
        }

        public static string GetText2265()
        {
            return StringTable.StringCache[2265] ?? StringTable.LoadString(2265, 45327, 36);
        }

        public static string GetText2266()
        {
            // 215 here: 45363 + 215 = 45578 for GetText2267.
            return StringTable.StringCache[2266] ?? StringTable.LoadString(2266, 45363, 215);
        }

        public static string GetText2267()
        {
            return StringTable.StringCache[2267] ?? StringTable.LoadString(2267, 45578, 22);
        }

        public static string GetText2268()
        {
            return StringTable.StringCache[2268] ?? StringTable.LoadString(2268, 45600, 63);
        }

        public static string GetText2269()
        {
            return StringTable.StringCache[2269] ?? StringTable.LoadString(2269, 45663, 58);
        }

        public static string GetText2270()
        {
            return StringTable.StringCache[2270] ?? StringTable.LoadString(2270, 45721, 60);
        }

        public static string GetText2271()
        {
            return StringTable.StringCache[2271] ?? StringTable.LoadString(2271, 45781, 9);
        }

        public static string GetText2272()
        {
            return StringTable.StringCache[2272] ?? StringTable.LoadString(2272, 45790, 11);
        }

        public static string GetText2273()
        {
            return StringTable.StringCache[2273] ?? StringTable.LoadString(2273, 45801, 8);
        }

        public static string GetText2274()
        {
            return StringTable.StringCache[2274] ?? StringTable.LoadString(2274, 45809, 8);
        }

        public static string GetText2275()
        {
            // 45817 + 2 = 45819 for GetText2276.
            return StringTable.StringCache[2275] ?? StringTable.LoadString(2275, 45817, 2);
        }

        public static string GetText2276()
        {
            return StringTable.StringCache[2276] ?? StringTable.LoadString(2276, 45819, 8);
        }

        public static string GetText2277()
        {
            return StringTable.StringCache[2277] ?? StringTable.LoadString(2277, 45827, 7);
        }

        public static string GetText2278()
        {
            return StringTable.StringCache[2278] ?? StringTable.LoadString(2278, 45834, 11);
        }

        public static string GetText2279()
        {
            return StringTable.StringCache[2279] ?? StringTable.LoadString(2279, 45845, 11);
        }

        public static string GetText2280()
        {
            return StringTable.StringCache[2280] ?? StringTable.LoadString(2280, 45856, 7);
        }

        public static string GetText2281()
        {
            return StringTable.StringCache[2281] ?? StringTable.LoadString(2281, 45863, 4);
        }

        public static string GetText2282()
        {
            return StringTable.StringCache[2282] ?? StringTable.LoadString(2282, 45867, 15);
        }

        public static string GetText2283()
        {
            return StringTable.StringCache[2283] ?? StringTable.LoadString(2283, 45882, 10);
        }

        public static string GetText2284()
        {
            return StringTable.StringCache[2284] ?? StringTable.LoadString(2284, 45892, 10);
        }

        public static string GetText2285()
        {
            return StringTable.StringCache[2285] ?? StringTable.LoadString(2285, 45902, 25);
        }

        public static string GetText2286()
        {
            return StringTable.StringCache[2286] ?? StringTable.LoadString(2286, 45927, 31);
        }

        public static string GetText2287()
        {
            return StringTable.StringCache[2287] ?? StringTable.LoadString(2287, 45958, 11);
        }

        public static string GetText2288()
        {
            return StringTable.StringCache[2288] ?? StringTable.LoadString(2288, 45969, 5);
        }

        public static string GetText2289()
        {
            return StringTable.StringCache[2289] ?? StringTable.LoadString(2289, 45974, 45);
        }

        public static string GetText2290()
        {
            return StringTable.StringCache[2290] ?? StringTable.LoadString(2290, 46019, 54);
        }

        public static string GetText2291()
        {
            // 46073 + 68 = 46141 for GetText2292.
            return StringTable.StringCache[2291] ?? StringTable.LoadString(2291, 46073, 68);
        }

        public static string GetText2292()
        {
            return StringTable.StringCache[2292] ?? StringTable.LoadString(2292, 46141, 13);
        }

        public static string GetText2293()
        {
            return StringTable.StringCache[2293] ?? StringTable.LoadString(2293, 46154, 9);
        }

        public static string GetText2294()
        {
            return StringTable.StringCache[2294] ?? StringTable.LoadString(2294, 46163, 8);
        }

        public static string GetText2295()
        {
            return StringTable.StringCache[2295] ?? StringTable.LoadString(2295, 46171, 7);
        }

        public static string GetText2296()
        {
            return StringTable.StringCache[2296] ?? StringTable.LoadString(2296, 46178, 16);
        }

        public static string GetText2297()
        {
            return StringTable.StringCache[2297] ?? StringTable.LoadString(2297, 46194, 8);
        }

        public static string GetText2298()
        {
            return StringTable.StringCache[2298] ?? StringTable.LoadString(2298, 46202, 11);
        }

        public static string GetText2299()
        {
            return StringTable.StringCache[2299] ?? StringTable.LoadString(2299, 46213, 22);
        }

        public static string GetText2300()
        {
            // The 255 ids from 2045 to 2299 span 46235 − 39143 = 7092, which is the second
            // argument here, 46235, less the first one in the run.
            return StringTable.StringCache[2300] ?? StringTable.LoadString(2300, 46235, 14);
        }

        public static string GetText2301()
        {
            return StringTable.StringCache[2301] ?? StringTable.LoadString(2301, 46249, 16);
        }

        public static string GetText2302()
        {
            return StringTable.StringCache[2302] ?? StringTable.LoadString(2302, 46265, 18);
        }

        public static string GetText2303()
        {
            // 46283 + 71 = 46354 for GetText2304. The next two ids pass 4 and 5.
            return StringTable.StringCache[2303] ?? StringTable.LoadString(2303, 46283, 71);
        }

        public static string GetText2304()
        {
            return StringTable.StringCache[2304] ?? StringTable.LoadString(2304, 46354, 7);
        }

        public static string GetText2305()
        {
            return StringTable.StringCache[2305] ?? StringTable.LoadString(2305, 46361, 4);
        }

        public static string GetText2306()
        {
            return StringTable.StringCache[2306] ?? StringTable.LoadString(2306, 46365, 5);
        }

        public static string GetText2307()
        {
            return StringTable.StringCache[2307] ?? StringTable.LoadString(2307, 46370, 13);
        }

        public static string GetText2308()
        {
            return StringTable.StringCache[2308] ?? StringTable.LoadString(2308, 46383, 10);
        }

        public static string GetText2309()
        {
            return StringTable.StringCache[2309] ?? StringTable.LoadString(2309, 46393, 9);
        }

        public static string GetText2310()
        {
            return StringTable.StringCache[2310] ?? StringTable.LoadString(2310, 46402, 12);
        }

        public static string GetText2311()
        {
            return StringTable.StringCache[2311] ?? StringTable.LoadString(2311, 46414, 24);
        }

        public static string GetText2312()
        {
            return StringTable.StringCache[2312] ?? StringTable.LoadString(2312, 46438, 42);
        }

        public static string GetText2313()
        {
            return StringTable.StringCache[2313] ?? StringTable.LoadString(2313, 46480, 18);
        }

        public static string GetText2314()
        {
            return StringTable.StringCache[2314] ?? StringTable.LoadString(2314, 46498, 14);
        }

        public static string GetText2315()
        {
            return StringTable.StringCache[2315] ?? StringTable.LoadString(2315, 46512, 42);
        }

        public static string GetText2316()
        {
            // 46554 + 55 = 46609 for GetText2317.
            return StringTable.StringCache[2316] ?? StringTable.LoadString(2316, 46554, 55);
        }

        public static string GetText2317()
        {
            return StringTable.StringCache[2317] ?? StringTable.LoadString(2317, 46609, 16);
        }

        public static string GetText2318()
        {
            return StringTable.StringCache[2318] ?? StringTable.LoadString(2318, 46625, 14);
        }

        public static string GetText2319()
        {
            return StringTable.StringCache[2319] ?? StringTable.LoadString(2319, 46639, 40);
        }

        public static string GetText2320()
        {
            return StringTable.StringCache[2320] ?? StringTable.LoadString(2320, 46679, 10);
        }

        public static string GetText2321()
        {
            return StringTable.StringCache[2321] ?? StringTable.LoadString(2321, 46689, 12);
        }

        public static string GetText2322()
        {
            return StringTable.StringCache[2322] ?? StringTable.LoadString(2322, 46701, 46);
        }

        public static string GetText2323()
        {
            return StringTable.StringCache[2323] ?? StringTable.LoadString(2323, 46747, 16);
        }

        public static string GetText2324()
        {
            return StringTable.StringCache[2324] ?? StringTable.LoadString(2324, 46763, 29);
        }

        public static string GetText2325()
        {
            return StringTable.StringCache[2325] ?? StringTable.LoadString(2325, 46792, 53);
        }

        public static string GetText2326()
        {
            return StringTable.StringCache[2326] ?? StringTable.LoadString(2326, 46845, 71);
        }

        public static string GetText2327()
        {
            return StringTable.StringCache[2327] ?? StringTable.LoadString(2327, 46916, 70);
        }

        public static string GetText2328()
        {
            return StringTable.StringCache[2328] ?? StringTable.LoadString(2328, 46986, 79);
        }

        public static string GetText2329()
        {
            return StringTable.StringCache[2329] ?? StringTable.LoadString(2329, 47065, 61);
        }

        public static string GetText2330()
        {
            return StringTable.StringCache[2330] ?? StringTable.LoadString(2330, 47126, 56);
        }

        public static string GetText2331()
        {
            return StringTable.StringCache[2331] ?? StringTable.LoadString(2331, 47182, 47);
        }

        public static string GetText2332()
        {
            return StringTable.StringCache[2332] ?? StringTable.LoadString(2332, 47229, 47);
        }

        public static string GetText2333()
        {
            // 47276 + 95 = 47371. The five ids that follow pass long third arguments: 276, 160,
            // 87, 144 and 122.
            return StringTable.StringCache[2333] ?? StringTable.LoadString(2333, 47276, 95);
        }

        public static string GetText2334()
        {
            // 47371 + 276 = 47647 for GetText2335. 276 is the third-largest third argument in the
            // run.
            return StringTable.StringCache[2334] ?? StringTable.LoadString(2334, 47371, 276);
        }

        public static string GetText2335()
        {
            return StringTable.StringCache[2335] ?? StringTable.LoadString(2335, 47647, 160);
        }

        public static string GetText2336()
        {
            return StringTable.StringCache[2336] ?? StringTable.LoadString(2336, 47807, 87);
        }

        public static string GetText2337()
        {
            return StringTable.StringCache[2337] ?? StringTable.LoadString(2337, 47894, 144);
        }

        public static string GetText2338()
        {
            // 48038 + 122 = 48160 for GetText2339.
            return StringTable.StringCache[2338] ?? StringTable.LoadString(2338, 48038, 122);
        }

        public static string GetText2339()
        {
            return StringTable.StringCache[2339] ?? StringTable.LoadString(2339, 48160, 22);
        }

        public static string GetText2340()
        {
            return StringTable.StringCache[2340] ?? StringTable.LoadString(2340, 48182, 38);
        }

        public static string GetText2341()
        {
            // 48220 + 141 = 48361 for GetText2342.
            return StringTable.StringCache[2341] ?? StringTable.LoadString(2341, 48220, 141);
        }

        public static string GetText2342()
        {
            return StringTable.StringCache[2342] ?? StringTable.LoadString(2342, 48361, 26);
        }

        public static string GetText2343()
        {
            return StringTable.StringCache[2343] ?? StringTable.LoadString(2343, 48387, 28);
        }

        public static string GetText2344()
        {
            return StringTable.StringCache[2344] ?? StringTable.LoadString(2344, 48415, 40);
        }

        public static string GetText2345()
        {
            return StringTable.StringCache[2345] ?? StringTable.LoadString(2345, 48455, 13);
        }

        public static string GetText2346()
        {
            return StringTable.StringCache[2346] ?? StringTable.LoadString(2346, 48468, 25);
        }

        public static string GetText2347()
        {
            return StringTable.StringCache[2347] ?? StringTable.LoadString(2347, 48493, 35);
        }

        public static string GetText2348()
        {
            return StringTable.StringCache[2348] ?? StringTable.LoadString(2348, 48528, 81);
        }

        public static string GetText2349()
        {
            return StringTable.StringCache[2349] ?? StringTable.LoadString(2349, 48609, 41);
        }

        public static string GetText2350()
        {
            return StringTable.StringCache[2350] ?? StringTable.LoadString(2350, 48650, 41);
        }

        public static string GetText2351()
        {
            // 48691 + 107 = 48798 for GetText2352.
            return StringTable.StringCache[2351] ?? StringTable.LoadString(2351, 48691, 107);
        }

        public static string GetText2352()
        {
            return StringTable.StringCache[2352] ?? StringTable.LoadString(2352, 48798, 35);
        }

        public static string GetText2353()
        {
            return StringTable.StringCache[2353] ?? StringTable.LoadString(2353, 48833, 55);
        }

        public static string GetText2354()
        {
            return StringTable.StringCache[2354] ?? StringTable.LoadString(2354, 48888, 32);
        }

        public static string GetText2355()
        {
            return StringTable.StringCache[2355] ?? StringTable.LoadString(2355, 48920, 38);
        }

        public static string GetText2356()
        {
            return StringTable.StringCache[2356] ?? StringTable.LoadString(2356, 48958, 59);
        }

        public static string GetText2357()
        {
            return StringTable.StringCache[2357] ?? StringTable.LoadString(2357, 49017, 42);
        }

        public static string GetText2358()
        {
            return StringTable.StringCache[2358] ?? StringTable.LoadString(2358, 49059, 81);
        }

        public static string GetText2359()
        {
            return StringTable.StringCache[2359] ?? StringTable.LoadString(2359, 49140, 24);
        }

        public static string GetText2360()
        {
            // 49164 + 137 = 49301 for GetText2361.
            return StringTable.StringCache[2360] ?? StringTable.LoadString(2360, 49164, 137);
        }

        public static string GetText2361()
        {
            return StringTable.StringCache[2361] ?? StringTable.LoadString(2361, 49301, 36);
        }

        public static string GetText2362()
        {
            return StringTable.StringCache[2362] ?? StringTable.LoadString(2362, 49337, 74);
        }

        public static string GetText2363()
        {
            return StringTable.StringCache[2363] ?? StringTable.LoadString(2363, 49411, 111);
        }

        public static string GetText2364()
        {
            // 49522 + 150 = 49672, the second argument of the next accessor.
            return StringTable.StringCache[2364] ?? StringTable.LoadString(2364, 49522, 150);
        }

        public static string GetText2365()
        {
            // 429 is the largest third argument in the run: 49672 + 429 = 50101 for GetText2366.
            // Such a large value moves the second argument of every later id, just as any other
            // value does.
            return StringTable.StringCache[2365] ?? StringTable.LoadString(2365, 49672, 429);
        }

        public static string GetText2366()
        {
            return StringTable.StringCache[2366] ?? StringTable.LoadString(2366, 50101, 72);
        }

        public static string GetText2367()
        {
            // 50173 + 193 = 50366, and GetText2368 then adds 186 to reach 50552.
            return StringTable.StringCache[2367] ?? StringTable.LoadString(2367, 50173, 193);
        }

        public static string GetText2368()
        {
            return StringTable.StringCache[2368] ?? StringTable.LoadString(2368, 50366, 186);
        }

        public static string GetText2369()
        {
            return StringTable.StringCache[2369] ?? StringTable.LoadString(2369, 50552, 140);
        }

        public static string GetText2370()
        {
            return StringTable.StringCache[2370] ?? StringTable.LoadString(2370, 50692, 30);
        }

        public static string GetText2371()
        {
            return StringTable.StringCache[2371] ?? StringTable.LoadString(2371, 50722, 51);
        }

        public static string GetText2372()
        {
            return StringTable.StringCache[2372] ?? StringTable.LoadString(2372, 50773, 73);
        }

        public static string GetText2373()
        {
            return StringTable.StringCache[2373] ?? StringTable.LoadString(2373, 50846, 34);
        }

        public static string GetText2374()
        {
            // 50880 + 4 = 50884 for GetText2375.
            return StringTable.StringCache[2374] ?? StringTable.LoadString(2374, 50880, 4);
        }

        public static string GetText2375()
        {
            return StringTable.StringCache[2375] ?? StringTable.LoadString(2375, 50884, 77);
        }

        public static string GetText2376()
        {
            return StringTable.StringCache[2376] ?? StringTable.LoadString(2376, 50961, 42);
        }

        public static string GetText2377()
        {
            return StringTable.StringCache[2377] ?? StringTable.LoadString(2377, 51003, 78);
        }

        public static string GetText2378()
        {
            return StringTable.StringCache[2378] ?? StringTable.LoadString(2378, 51081, 36);
        }

        public static string GetText2379()
        {
            return StringTable.StringCache[2379] ?? StringTable.LoadString(2379, 51117, 16);
        }

        public static string GetText2380()
        {
            return StringTable.StringCache[2380] ?? StringTable.LoadString(2380, 51133, 32);
        }

        public static string GetText2381()
        {
            return StringTable.StringCache[2381] ?? StringTable.LoadString(2381, 51165, 33);
        }

        public static string GetText2382()
        {
            // GetText2382 to GetText2386 all pass 15, so their second arguments step by exactly
            // 15: 51198, 51213, 51228, 51243 and 51258. GetText2387 then starts at 51273.
            return StringTable.StringCache[2382] ?? StringTable.LoadString(2382, 51198, 15);
        }

        public static string GetText2383()
        {
            return StringTable.StringCache[2383] ?? StringTable.LoadString(2383, 51213, 15);
        }

        public static string GetText2384()
        {
            return StringTable.StringCache[2384] ?? StringTable.LoadString(2384, 51228, 15);
        }

        public static string GetText2385()
        {
            return StringTable.StringCache[2385] ?? StringTable.LoadString(2385, 51243, 15);
        }

        public static string GetText2386()
        {
            return StringTable.StringCache[2386] ?? StringTable.LoadString(2386, 51258, 15);
        }

        public static string GetText2387()
        {
            return StringTable.StringCache[2387] ?? StringTable.LoadString(2387, 51273, 16);
        }

        public static string GetText2388()
        {
            return StringTable.StringCache[2388] ?? StringTable.LoadString(2388, 51289, 9);
        }

        public static string GetText2389()
        {
            return StringTable.StringCache[2389] ?? StringTable.LoadString(2389, 51298, 34);
        }

        public static string GetText2390()
        {
            return StringTable.StringCache[2390] ?? StringTable.LoadString(2390, 51332, 67);
        }

        public static string GetText2391()
        {
            return StringTable.StringCache[2391] ?? StringTable.LoadString(2391, 51399, 9);
        }

        public static string GetText2392()
        {
            return StringTable.StringCache[2392] ?? StringTable.LoadString(2392, 51408, 10);
        }

        public static string GetText2393()
        {
            return StringTable.StringCache[2393] ?? StringTable.LoadString(2393, 51418, 20);
        }

        public static string GetText2394()
        {
            return StringTable.StringCache[2394] ?? StringTable.LoadString(2394, 51438, 10);
        }

        public static string GetText2395()
        {
            return StringTable.StringCache[2395] ?? StringTable.LoadString(2395, 51448, 40);
        }

        public static string GetText2396()
        {
            // 51488 + 127 = 51615 for GetText2397.
            return StringTable.StringCache[2396] ?? StringTable.LoadString(2396, 51488, 127);
        }

        public static string GetText2397()
        {
            // 1 is the smallest third argument in the run and appears only here. 51615 + 1 = 51616
            // for GetText2398. No call in the run passes 0.
            return StringTable.StringCache[2397] ?? StringTable.LoadString(2397, 51615, 1);
        }

        public static string GetText2398()
        {
            // GetText2398 to GetText2401 pass 2, 2, 2 and 3, stepping 51616, 51618, 51620 and
            // 51622, which reaches 51625 at GetText2402.
            return StringTable.StringCache[2398] ?? StringTable.LoadString(2398, 51616, 2);
        }

        public static string GetText2399()
        {
            return StringTable.StringCache[2399] ?? StringTable.LoadString(2399, 51618, 2);
        }

        public static string GetText2400()
        {
            return StringTable.StringCache[2400] ?? StringTable.LoadString(2400, 51620, 2);
        }

        public static string GetText2401()
        {
            return StringTable.StringCache[2401] ?? StringTable.LoadString(2401, 51622, 3);
        }

        public static string GetText2402()
        {
            return StringTable.StringCache[2402] ?? StringTable.LoadString(2402, 51625, 24);
        }

        public static string GetText2403()
        {
            return StringTable.StringCache[2403] ?? StringTable.LoadString(2403, 51649, 3);
        }

        public static string GetText2404()
        {
            return StringTable.StringCache[2404] ?? StringTable.LoadString(2404, 51652, 35);
        }

        public static string GetText2405()
        {
            return StringTable.StringCache[2405] ?? StringTable.LoadString(2405, 51687, 9);
        }

        public static string GetText2406()
        {
            return StringTable.StringCache[2406] ?? StringTable.LoadString(2406, 51696, 4);
        }

        public static string GetText2407()
        {
            return StringTable.StringCache[2407] ?? StringTable.LoadString(2407, 51700, 50);
        }

        public static string GetText2408()
        {
            // 51750 + 196 = 51946 for GetText2409. The next two ids pass 99 and 90, reaching
            // 52135.
            return StringTable.StringCache[2408] ?? StringTable.LoadString(2408, 51750, 196);
        }

        public static string GetText2409()
        {
            return StringTable.StringCache[2409] ?? StringTable.LoadString(2409, 51946, 99);
        }

        public static string GetText2410()
        {
            return StringTable.StringCache[2410] ?? StringTable.LoadString(2410, 52045, 90);
        }

        public static string GetText2411()
        {
            return StringTable.StringCache[2411] ?? StringTable.LoadString(2411, 52135, 21);
        }

        public static string GetText2412()
        {
            return StringTable.StringCache[2412] ?? StringTable.LoadString(2412, 52156, 27);
        }

        public static string GetText2413()
        {
            return StringTable.StringCache[2413] ?? StringTable.LoadString(2413, 52183, 11);
        }

        public static string GetText2414()
        {
            // 52194 + 63 = 52257, and GetText2415 then adds 61 to reach 52318.
            return StringTable.StringCache[2414] ?? StringTable.LoadString(2414, 52194, 63);
        }

        public static string GetText2415()
        {
            return StringTable.StringCache[2415] ?? StringTable.LoadString(2415, 52257, 61);
        }

        public static string GetText2416()
        {
            return StringTable.StringCache[2416] ?? StringTable.LoadString(2416, 52318, 20);
        }

        public static string GetText2417()
        {
            return StringTable.StringCache[2417] ?? StringTable.LoadString(2417, 52338, 71);
        }

        public static string GetText2418()
        {
            return StringTable.StringCache[2418] ?? StringTable.LoadString(2418, 52409, 69);
        }

        public static string GetText2419()
        {
            return StringTable.StringCache[2419] ?? StringTable.LoadString(2419, 52478, 20);
        }

        public static string GetText2420()
        {
            return StringTable.StringCache[2420] ?? StringTable.LoadString(2420, 52498, 10);
        }

        public static string GetText2421()
        {
            return StringTable.StringCache[2421] ?? StringTable.LoadString(2421, 52508, 18);
        }

        public static string GetText2422()
        {
            return StringTable.StringCache[2422] ?? StringTable.LoadString(2422, 52526, 24);
        }

        public static string GetText2423()
        {
            return StringTable.StringCache[2423] ?? StringTable.LoadString(2423, 52550, 17);
        }

        public static string GetText2424()
        {
            return StringTable.StringCache[2424] ?? StringTable.LoadString(2424, 52567, 17);
        }

        public static string GetText2425()
        {
            // GetText2425 and GetText2426 both pass 5, giving 52584 + 5 = 52589 and 52589 + 5 =
            // 52594.
            return StringTable.StringCache[2425] ?? StringTable.LoadString(2425, 52584, 5);
        }

        public static string GetText2426()
        {
            return StringTable.StringCache[2426] ?? StringTable.LoadString(2426, 52589, 5);
        }

        public static string GetText2427()
        {
            return StringTable.StringCache[2427] ?? StringTable.LoadString(2427, 52594, 17);
        }

        public static string GetText2428()
        {
            return StringTable.StringCache[2428] ?? StringTable.LoadString(2428, 52611, 11);
        }

        public static string GetText2429()
        {
            return StringTable.StringCache[2429] ?? StringTable.LoadString(2429, 52622, 47);
        }

        public static string GetText2430()
        {
            return StringTable.StringCache[2430] ?? StringTable.LoadString(2430, 52669, 17);
        }

        public static string GetText2431()
        {
            return StringTable.StringCache[2431] ?? StringTable.LoadString(2431, 52686, 26);
        }

        public static string GetText2432()
        {
            return StringTable.StringCache[2432] ?? StringTable.LoadString(2432, 52712, 26);
        }

        public static string GetText2433()
        {
            return StringTable.StringCache[2433] ?? StringTable.LoadString(2433, 52738, 38);
        }

        public static string GetText2434()
        {
            return StringTable.StringCache[2434] ?? StringTable.LoadString(2434, 52776, 7);
        }

        public static string GetText2435()
        {
            return StringTable.StringCache[2435] ?? StringTable.LoadString(2435, 52783, 14);
        }

        public static string GetText2436()
        {
            return StringTable.StringCache[2436] ?? StringTable.LoadString(2436, 52797, 15);
        }

        public static string GetText2437()
        {
            // 52812 + 55 = 52867 for GetText2438.
            return StringTable.StringCache[2437] ?? StringTable.LoadString(2437, 52812, 55);
        }

        public static string GetText2438()
        {
            return StringTable.StringCache[2438] ?? StringTable.LoadString(2438, 52867, 23);
        }

        public static string GetText2439()
        {
            return StringTable.StringCache[2439] ?? StringTable.LoadString(2439, 52890, 35);
        }

        /// <summary>
        /// This is the last id in the run. Its call ends the chain at 52925 + 5 = 52930. An id
        /// added after 2440 would keep the chain by passing 52930 as its second argument.
        /// </summary>
        public static string GetText2440()
        {
            // The full span, 52930 − 39143 = 13787, equals the sum of all 396 third arguments. A
            // change to any third argument without matching shifts in the later second arguments
            // breaks that sum.
            return StringTable.StringCache[2440] ?? StringTable.LoadString(2440, 52925, 5);
        }
    }
}

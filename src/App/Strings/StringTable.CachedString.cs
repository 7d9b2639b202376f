/*
 * Maps the indices 2834 through 3226 to strings, with one static accessor per index and no other
 * members. Each accessor first reads the slot at its index in StringCache and returns that value
 * when it is not null. When the slot is null it calls LoadString with the same index, a start
 * position and a span size. The start positions run back to back: each span begins where the
 * previous one ends, from 64350 up to 73106, so the 393 accessors cover 8756 units with no gap or
 * overlap. The index ties an accessor, its StringCache slot and its LoadString call together, so
 * the three must agree.
 */
namespace App.Strings
{
    internal partial class StringTable
    {
        /// <summary>
        /// The index is used twice, once to read the StringCache slot and once as the first
        /// LoadString argument, and both must be the same value. If they differ, a null check on
        /// one slot leads to loading for another index. The ?? operator only tests for null, so a
        /// slot that holds any non-null value, an empty string included, is returned without
        /// calling LoadString. For index 2834, a null slot leads to LoadString(2834, 64350, 8),
        /// which covers positions 64350 to 64357.
        /// </summary>
        public static string CachedString2834() => StringCache[2834] ?? LoadString(2834, 64350, 8);
        /// <summary>
        /// Shows the back-to-back rule: the previous accessor starts at 64350 with size 8, and
        /// 64350 + 8 = 64358 is where this one starts. Each following start position is found the
        /// same way, so changing the size of one entry shifts every later start by the same amount.
        /// Editing one size without updating the starts after it would make neighbouring spans
        /// overlap or leave a gap.
        /// </summary>
        public static string CachedString2835() => StringCache[2835] ?? LoadString(2835, 64358, 8);
        /// <summary>
        /// The size here is 13, so this span ends just before 64366 + 13 = 64379, which is where
        /// index 2837 starts. Sizes vary from entry to entry, so a start position cannot be worked
        /// out from the index alone. It has to come from the running sum of all earlier sizes.
        /// </summary>
        public static string CachedString2836() => StringCache[2836] ?? LoadString(2836, 64366, 13);
        public static string CachedString2837() => StringCache[2837] ?? LoadString(2837, 64379, 8);
        public static string CachedString2838() => StringCache[2838] ?? LoadString(2838, 64387, 10);
        public static string CachedString2839() => StringCache[2839] ?? LoadString(2839, 64397, 12);
        public static string CachedString2840() => StringCache[2840] ?? LoadString(2840, 64409, 14);
        public static string CachedString2841() => StringCache[2841] ?? LoadString(2841, 64423, 15);
        public static string CachedString2842() => StringCache[2842] ?? LoadString(2842, 64438, 16);
        /// <summary>
        /// A five-unit span, starting at 64454 because the sixteen-unit span before it began at
        /// 64438. The short sizes that appear all through this block are as valid as the long ones.
        /// Nothing in the accessor treats small spans differently.
        /// </summary>
        public static string CachedString2843() => StringCache[2843] ?? LoadString(2843, 64454, 5);
        public static string CachedString2844() => StringCache[2844] ?? LoadString(2844, 64459, 15);
        public static string CachedString2845() => StringCache[2845] ?? LoadString(2845, 64474, 15);
        public static string CachedString2846() => StringCache[2846] ?? LoadString(2846, 64489, 18);
        public static string CachedString2847() => StringCache[2847] ?? LoadString(2847, 64507, 24);
        /// <summary>
        /// Size 4 at 64531. It follows the 24-unit span that began at 64507, since 64507 + 24 =
        /// 64531. The next span, 29 units at 64535, starts right after it.
        /// </summary>
        public static string CachedString2848() => StringCache[2848] ?? LoadString(2848, 64531, 4);
        public static string CachedString2849() => StringCache[2849] ?? LoadString(2849, 64535, 29);
        public static string CachedString2850() => StringCache[2850] ?? LoadString(2850, 64564, 4);
        public static string CachedString2851() => StringCache[2851] ?? LoadString(2851, 64568, 26);
        /// <summary>
        /// This entry is much larger than those around it: 71 units from 64594, ending before
        /// 64665, where index 2853 starts. A large size changes only the arithmetic for the next
        /// start. The accessor itself has the same shape, a slot check first and then the same
        /// three-argument fallback.
        /// </summary>
        public static string CachedString2852() => StringCache[2852] ?? LoadString(2852, 64594, 71);
        public static string CachedString2853() => StringCache[2853] ?? LoadString(2853, 64665, 5);
        public static string CachedString2854() => StringCache[2854] ?? LoadString(2854, 64670, 65);
        public static string CachedString2855() => StringCache[2855] ?? LoadString(2855, 64735, 5);
        public static string CachedString2856() => StringCache[2856] ?? LoadString(2856, 64740, 73);
        public static string CachedString2857() => StringCache[2857] ?? LoadString(2857, 64813, 5);
        public static string CachedString2858() => StringCache[2858] ?? LoadString(2858, 64818, 39);
        public static string CachedString2859() => StringCache[2859] ?? LoadString(2859, 64857, 4);
        public static string CachedString2860() => StringCache[2860] ?? LoadString(2860, 64861, 46);
        public static string CachedString2861() => StringCache[2861] ?? LoadString(2861, 64907, 4);
        public static string CachedString2862() => StringCache[2862] ?? LoadString(2862, 64911, 15);
        /// <summary>
        /// Indices 2863 and 2864 both use size 28, but their starts differ: 64926 and 64954,
        /// exactly 28 apart. Equal sizes therefore never mean a shared span. Each accessor still
        /// owns its own distinct range and its own slot.
        /// </summary>
        public static string CachedString2863() => StringCache[2863] ?? LoadString(2863, 64926, 28);
        public static string CachedString2864() => StringCache[2864] ?? LoadString(2864, 64954, 28);
        public static string CachedString2865() => StringCache[2865] ?? LoadString(2865, 64982, 4);
        public static string CachedString2866() => StringCache[2866] ?? LoadString(2866, 64986, 27);
        /// <summary>
        /// A three-unit span, the smallest so far in this run. It starts at 65013 = 64986 + 27, and
        /// index 2868 picks up at 65016.
        /// </summary>
        public static string CachedString2867() => StringCache[2867] ?? LoadString(2867, 65013, 3);
        public static string CachedString2868() => StringCache[2868] ?? LoadString(2868, 65016, 16);
        public static string CachedString2869() => StringCache[2869] ?? LoadString(2869, 65032, 3);
        public static string CachedString2870() => StringCache[2870] ?? LoadString(2870, 65035, 18);
        public static string CachedString2871() => StringCache[2871] ?? LoadString(2871, 65053, 22);
        public static string CachedString2872() => StringCache[2872] ?? LoadString(2872, 65075, 3);
        public static string CachedString2873() => StringCache[2873] ?? LoadString(2873, 65078, 14);
        public static string CachedString2874() => StringCache[2874] ?? LoadString(2874, 65092, 4);
        public static string CachedString2875() => StringCache[2875] ?? LoadString(2875, 65096, 9);
        public static string CachedString2876() => StringCache[2876] ?? LoadString(2876, 65105, 11);
        public static string CachedString2877() => StringCache[2877] ?? LoadString(2877, 65116, 9);
        public static string CachedString2878() => StringCache[2878] ?? LoadString(2878, 65125, 9);
        public static string CachedString2879() => StringCache[2879] ?? LoadString(2879, 65134, 9);
        public static string CachedString2880() => StringCache[2880] ?? LoadString(2880, 65143, 14);
        public static string CachedString2881() => StringCache[2881] ?? LoadString(2881, 65157, 10);
        public static string CachedString2882() => StringCache[2882] ?? LoadString(2882, 65167, 4);
        public static string CachedString2883() => StringCache[2883] ?? LoadString(2883, 65171, 12);
        public static string CachedString2884() => StringCache[2884] ?? LoadString(2884, 65183, 4);
        public static string CachedString2885() => StringCache[2885] ?? LoadString(2885, 65187, 24);
        public static string CachedString2886() => StringCache[2886] ?? LoadString(2886, 65211, 13);
        public static string CachedString2887() => StringCache[2887] ?? LoadString(2887, 65224, 4);
        public static string CachedString2888() => StringCache[2888] ?? LoadString(2888, 65228, 10);
        public static string CachedString2889() => StringCache[2889] ?? LoadString(2889, 65238, 5);
        public static string CachedString2890() => StringCache[2890] ?? LoadString(2890, 65243, 10);
        public static string CachedString2891() => StringCache[2891] ?? LoadString(2891, 65253, 4);
        public static string CachedString2892() => StringCache[2892] ?? LoadString(2892, 65257, 9);
        public static string CachedString2893() => StringCache[2893] ?? LoadString(2893, 65266, 4);
        public static string CachedString2894() => StringCache[2894] ?? LoadString(2894, 65270, 11);
        public static string CachedString2895() => StringCache[2895] ?? LoadString(2895, 65281, 9);
        public static string CachedString2896() => StringCache[2896] ?? LoadString(2896, 65290, 4);
        public static string CachedString2897() => StringCache[2897] ?? LoadString(2897, 65294, 15);
        public static string CachedString2898() => StringCache[2898] ?? LoadString(2898, 65309, 4);
        public static string CachedString2899() => StringCache[2899] ?? LoadString(2899, 65313, 4);
        /// <summary>
        /// From index 2900 on, the start positions pass 65317 while sizes stay small. 65313 + 4
        /// gives this start, and adding 5 gives 65322 for index 2901. The round index has no effect
        /// on the span; only the running total decides it.
        /// </summary>
        public static string CachedString2900() => StringCache[2900] ?? LoadString(2900, 65317, 5);
        public static string CachedString2901() => StringCache[2901] ?? LoadString(2901, 65322, 3);
        public static string CachedString2902() => StringCache[2902] ?? LoadString(2902, 65325, 4);
        public static string CachedString2903() => StringCache[2903] ?? LoadString(2903, 65329, 5);
        public static string CachedString2904() => StringCache[2904] ?? LoadString(2904, 65334, 14);
        public static string CachedString2905() => StringCache[2905] ?? LoadString(2905, 65348, 5);
        public static string CachedString2906() => StringCache[2906] ?? LoadString(2906, 65353, 15);
        public static string CachedString2907() => StringCache[2907] ?? LoadString(2907, 65368, 11);
        public static string CachedString2908() => StringCache[2908] ?? LoadString(2908, 65379, 5);
        public static string CachedString2909() => StringCache[2909] ?? LoadString(2909, 65384, 4);
        public static string CachedString2910() => StringCache[2910] ?? LoadString(2910, 65388, 8);
        public static string CachedString2911() => StringCache[2911] ?? LoadString(2911, 65396, 4);
        public static string CachedString2912() => StringCache[2912] ?? LoadString(2912, 65400, 12);
        public static string CachedString2913() => StringCache[2913] ?? LoadString(2913, 65412, 10);
        public static string CachedString2914() => StringCache[2914] ?? LoadString(2914, 65422, 7);
        public static string CachedString2915() => StringCache[2915] ?? LoadString(2915, 65429, 6);
        public static string CachedString2916() => StringCache[2916] ?? LoadString(2916, 65435, 5);
        public static string CachedString2917() => StringCache[2917] ?? LoadString(2917, 65440, 9);
        public static string CachedString2918() => StringCache[2918] ?? LoadString(2918, 65449, 8);
        public static string CachedString2919() => StringCache[2919] ?? LoadString(2919, 65457, 8);
        public static string CachedString2920() => StringCache[2920] ?? LoadString(2920, 65465, 5);
        public static string CachedString2921() => StringCache[2921] ?? LoadString(2921, 65470, 6);
        /// <summary>
        /// Starts at 65476 with size 52, so the following span begins at 65528. That is close to
        /// 65535, the largest value that fits in 16 unsigned bits.
        /// </summary>
        public static string CachedString2922() => StringCache[2922] ?? LoadString(2922, 65476, 52);
        /// <summary>
        /// This span starts at 65528 and, with size 40, ends before 65568, so it runs across 65535.
        /// Every later start is larger than 65535, so wherever these positions are held or passed,
        /// the type must be able to hold values above the 16-bit range.
        /// </summary>
        public static string CachedString2923() => StringCache[2923] ?? LoadString(2923, 65528, 40);
        public static string CachedString2924() => StringCache[2924] ?? LoadString(2924, 65568, 46);
        public static string CachedString2925() => StringCache[2925] ?? LoadString(2925, 65614, 10);
        public static string CachedString2926() => StringCache[2926] ?? LoadString(2926, 65624, 59);
        public static string CachedString2927() => StringCache[2927] ?? LoadString(2927, 65683, 49);
        /// <summary>
        /// Index 2928 appears only here, both in its name and in its two uses. Across the block
        /// each index from 2834 to 3226 is used by exactly one accessor. A copied line with a new
        /// name but an unchanged index would make two accessors share one slot and one span.
        /// </summary>
        public static string CachedString2928() => StringCache[2928] ?? LoadString(2928, 65732, 50);
        public static string CachedString2929() => StringCache[2929] ?? LoadString(2929, 65782, 13);
        public static string CachedString2930() => StringCache[2930] ?? LoadString(2930, 65795, 5);
        public static string CachedString2931() => StringCache[2931] ?? LoadString(2931, 65800, 17);
        public static string CachedString2932() => StringCache[2932] ?? LoadString(2932, 65817, 17);
        public static string CachedString2933() => StringCache[2933] ?? LoadString(2933, 65834, 6);
        public static string CachedString2934() => StringCache[2934] ?? LoadString(2934, 65840, 3);
        public static string CachedString2935() => StringCache[2935] ?? LoadString(2935, 65843, 11);
        public static string CachedString2936() => StringCache[2936] ?? LoadString(2936, 65854, 8);
        public static string CachedString2937() => StringCache[2937] ?? LoadString(2937, 65862, 14);
        public static string CachedString2938() => StringCache[2938] ?? LoadString(2938, 65876, 18);
        public static string CachedString2939() => StringCache[2939] ?? LoadString(2939, 65894, 8);
        public static string CachedString2940() => StringCache[2940] ?? LoadString(2940, 65902, 6);
        public static string CachedString2941() => StringCache[2941] ?? LoadString(2941, 65908, 7);
        public static string CachedString2942() => StringCache[2942] ?? LoadString(2942, 65915, 10);
        public static string CachedString2943() => StringCache[2943] ?? LoadString(2943, 65925, 10);
        public static string CachedString2944() => StringCache[2944] ?? LoadString(2944, 65935, 10);
        public static string CachedString2945() => StringCache[2945] ?? LoadString(2945, 65945, 13);
        public static string CachedString2946() => StringCache[2946] ?? LoadString(2946, 65958, 12);
        /// <summary>
        /// Size 1, the smallest size used: the span is the single position 65970. The next accessor
        /// starts at 65971 = 65970 + 1, which shows the same back-to-back rule holding even for
        /// one-unit entries.
        /// </summary>
        public static string CachedString2947() => StringCache[2947] ?? LoadString(2947, 65970, 1);
        public static string CachedString2948() => StringCache[2948] ?? LoadString(2948, 65971, 14);
        public static string CachedString2949() => StringCache[2949] ?? LoadString(2949, 65985, 13);
        public static string CachedString2950() => StringCache[2950] ?? LoadString(2950, 65998, 13);
        public static string CachedString2951() => StringCache[2951] ?? LoadString(2951, 66011, 12);
        /// <summary>
        /// A row of long spans starts here: 47, 65, 70, 68, 65, 77 and 70 units, from 66023 to
        /// 66485. For example, 66023 + 47 = 66070 gives the start of index 2953, and 66070 + 65 =
        /// 66135 gives the start of index 2954.
        /// </summary>
        public static string CachedString2952() => StringCache[2952] ?? LoadString(2952, 66023, 47);
        public static string CachedString2953() => StringCache[2953] ?? LoadString(2953, 66070, 65);
        public static string CachedString2954() => StringCache[2954] ?? LoadString(2954, 66135, 70);
        public static string CachedString2955() => StringCache[2955] ?? LoadString(2955, 66205, 68);
        public static string CachedString2956() => StringCache[2956] ?? LoadString(2956, 66273, 65);
        public static string CachedString2957() => StringCache[2957] ?? LoadString(2957, 66338, 77);
        public static string CachedString2958() => StringCache[2958] ?? LoadString(2958, 66415, 70);
        public static string CachedString2959() => StringCache[2959] ?? LoadString(2959, 66485, 16);
        /// <summary>
        /// Eighty units from 66501, so index 2961 starts at 66581. Each of these longer spans goes
        /// through the same null check on its own slot before the fallback is reached.
        /// </summary>
        public static string CachedString2960() => StringCache[2960] ?? LoadString(2960, 66501, 80);
        public static string CachedString2961() => StringCache[2961] ?? LoadString(2961, 66581, 21);
        public static string CachedString2962() => StringCache[2962] ?? LoadString(2962, 66602, 19);
        public static string CachedString2963() => StringCache[2963] ?? LoadString(2963, 66621, 11);
        public static string CachedString2964() => StringCache[2964] ?? LoadString(2964, 66632, 4);
        public static string CachedString2965() => StringCache[2965] ?? LoadString(2965, 66636, 10);
        public static string CachedString2966() => StringCache[2966] ?? LoadString(2966, 66646, 6);
        public static string CachedString2967() => StringCache[2967] ?? LoadString(2967, 66652, 8);
        public static string CachedString2968() => StringCache[2968] ?? LoadString(2968, 66660, 6);
        public static string CachedString2969() => StringCache[2969] ?? LoadString(2969, 66666, 5);
        public static string CachedString2970() => StringCache[2970] ?? LoadString(2970, 66671, 8);
        public static string CachedString2971() => StringCache[2971] ?? LoadString(2971, 66679, 5);
        public static string CachedString2972() => StringCache[2972] ?? LoadString(2972, 66684, 7);
        public static string CachedString2973() => StringCache[2973] ?? LoadString(2973, 66691, 7);
        public static string CachedString2974() => StringCache[2974] ?? LoadString(2974, 66698, 7);
        public static string CachedString2975() => StringCache[2975] ?? LoadString(2975, 66705, 5);
        public static string CachedString2976() => StringCache[2976] ?? LoadString(2976, 66710, 6);
        public static string CachedString2977() => StringCache[2977] ?? LoadString(2977, 66716, 3);
        public static string CachedString2978() => StringCache[2978] ?? LoadString(2978, 66719, 9);
        public static string CachedString2979() => StringCache[2979] ?? LoadString(2979, 66728, 69);
        public static string CachedString2980() => StringCache[2980] ?? LoadString(2980, 66797, 3);
        public static string CachedString2981() => StringCache[2981] ?? LoadString(2981, 66800, 15);
        public static string CachedString2982() => StringCache[2982] ?? LoadString(2982, 66815, 15);
        public static string CachedString2983() => StringCache[2983] ?? LoadString(2983, 66830, 3);
        public static string CachedString2984() => StringCache[2984] ?? LoadString(2984, 66833, 4);
        public static string CachedString2985() => StringCache[2985] ?? LoadString(2985, 66837, 7);
        public static string CachedString2986() => StringCache[2986] ?? LoadString(2986, 66844, 5);
        public static string CachedString2987() => StringCache[2987] ?? LoadString(2987, 66849, 14);
        public static string CachedString2988() => StringCache[2988] ?? LoadString(2988, 66863, 15);
        public static string CachedString2989() => StringCache[2989] ?? LoadString(2989, 66878, 11);
        public static string CachedString2990() => StringCache[2990] ?? LoadString(2990, 66889, 13);
        public static string CachedString2991() => StringCache[2991] ?? LoadString(2991, 66902, 13);
        public static string CachedString2992() => StringCache[2992] ?? LoadString(2992, 66915, 11);
        public static string CachedString2993() => StringCache[2993] ?? LoadString(2993, 66926, 14);
        public static string CachedString2994() => StringCache[2994] ?? LoadString(2994, 66940, 14);
        public static string CachedString2995() => StringCache[2995] ?? LoadString(2995, 66954, 11);
        public static string CachedString2996() => StringCache[2996] ?? LoadString(2996, 66965, 16);
        public static string CachedString2997() => StringCache[2997] ?? LoadString(2997, 66981, 10);
        public static string CachedString2998() => StringCache[2998] ?? LoadString(2998, 66991, 22);
        public static string CachedString2999() => StringCache[2999] ?? LoadString(2999, 67013, 7);
        /// <summary>
        /// Index 3000 starts at 67020 because index 2999 began at 67013 with size 7. Indices and
        /// start positions grow at different rates, 1 per accessor against a variable step, so
        /// neither can be derived from the other.
        /// </summary>
        public static string CachedString3000() => StringCache[3000] ?? LoadString(3000, 67020, 11);
        public static string CachedString3001() => StringCache[3001] ?? LoadString(3001, 67031, 28);
        public static string CachedString3002() => StringCache[3002] ?? LoadString(3002, 67059, 20);
        public static string CachedString3003() => StringCache[3003] ?? LoadString(3003, 67079, 12);
        public static string CachedString3004() => StringCache[3004] ?? LoadString(3004, 67091, 9);
        /// <summary>
        /// A two-unit span at 67100, followed by a 42-unit span at 67102. Spans of size 2 come up
        /// several more times further down. Each one still moves the next start by exactly 2.
        /// </summary>
        public static string CachedString3005() => StringCache[3005] ?? LoadString(3005, 67100, 2);
        public static string CachedString3006() => StringCache[3006] ?? LoadString(3006, 67102, 42);
        public static string CachedString3007() => StringCache[3007] ?? LoadString(3007, 67144, 67);
        public static string CachedString3008() => StringCache[3008] ?? LoadString(3008, 67211, 40);
        public static string CachedString3009() => StringCache[3009] ?? LoadString(3009, 67251, 79);
        /// <summary>
        /// Eighty-two units starting at 67330. Adding them gives 67412, the start of index 3011.
        /// Long and short spans alternate freely, so the start positions have no fixed stride.
        /// </summary>
        public static string CachedString3010() => StringCache[3010] ?? LoadString(3010, 67330, 82);
        public static string CachedString3011() => StringCache[3011] ?? LoadString(3011, 67412, 44);
        public static string CachedString3012() => StringCache[3012] ?? LoadString(3012, 67456, 18);
        public static string CachedString3013() => StringCache[3013] ?? LoadString(3013, 67474, 6);
        public static string CachedString3014() => StringCache[3014] ?? LoadString(3014, 67480, 2);
        public static string CachedString3015() => StringCache[3015] ?? LoadString(3015, 67482, 27);
        public static string CachedString3016() => StringCache[3016] ?? LoadString(3016, 67509, 48);
        public static string CachedString3017() => StringCache[3017] ?? LoadString(3017, 67557, 34);
        public static string CachedString3018() => StringCache[3018] ?? LoadString(3018, 67591, 23);
        public static string CachedString3019() => StringCache[3019] ?? LoadString(3019, 67614, 19);
        public static string CachedString3020() => StringCache[3020] ?? LoadString(3020, 67633, 31);
        public static string CachedString3021() => StringCache[3021] ?? LoadString(3021, 67664, 13);
        public static string CachedString3022() => StringCache[3022] ?? LoadString(3022, 67677, 11);
        public static string CachedString3023() => StringCache[3023] ?? LoadString(3023, 67688, 4);
        public static string CachedString3024() => StringCache[3024] ?? LoadString(3024, 67692, 4);
        public static string CachedString3025() => StringCache[3025] ?? LoadString(3025, 67696, 3);
        public static string CachedString3026() => StringCache[3026] ?? LoadString(3026, 67699, 3);
        public static string CachedString3027() => StringCache[3027] ?? LoadString(3027, 67702, 2);
        public static string CachedString3028() => StringCache[3028] ?? LoadString(3028, 67704, 11);
        public static string CachedString3029() => StringCache[3029] ?? LoadString(3029, 67715, 42);
        public static string CachedString3030() => StringCache[3030] ?? LoadString(3030, 67757, 32);
        public static string CachedString3031() => StringCache[3031] ?? LoadString(3031, 67789, 23);
        public static string CachedString3032() => StringCache[3032] ?? LoadString(3032, 67812, 13);
        public static string CachedString3033() => StringCache[3033] ?? LoadString(3033, 67825, 33);
        public static string CachedString3034() => StringCache[3034] ?? LoadString(3034, 67858, 17);
        public static string CachedString3035() => StringCache[3035] ?? LoadString(3035, 67875, 10);
        public static string CachedString3036() => StringCache[3036] ?? LoadString(3036, 67885, 17);
        public static string CachedString3037() => StringCache[3037] ?? LoadString(3037, 67902, 2);
        /// <summary>
        /// Eighty-three units from 67904, one of the longest in this part of the table. Index 3039
        /// therefore begins at 67987, and any change to this size would move every start from there
        /// on.
        /// </summary>
        public static string CachedString3038() => StringCache[3038] ?? LoadString(3038, 67904, 83);
        public static string CachedString3039() => StringCache[3039] ?? LoadString(3039, 67987, 45);
        public static string CachedString3040() => StringCache[3040] ?? LoadString(3040, 68032, 16);
        public static string CachedString3041() => StringCache[3041] ?? LoadString(3041, 68048, 33);
        public static string CachedString3042() => StringCache[3042] ?? LoadString(3042, 68081, 9);
        public static string CachedString3043() => StringCache[3043] ?? LoadString(3043, 68090, 8);
        public static string CachedString3044() => StringCache[3044] ?? LoadString(3044, 68098, 8);
        public static string CachedString3045() => StringCache[3045] ?? LoadString(3045, 68106, 13);
        public static string CachedString3046() => StringCache[3046] ?? LoadString(3046, 68119, 7);
        public static string CachedString3047() => StringCache[3047] ?? LoadString(3047, 68126, 4);
        /// <summary>
        /// Indices 3048 to 3051 each have size 1, at starts 68130, 68131, 68132 and 68133. Index
        /// 3052 picks up at 68134. They are four separate accessors with four separate slots, even
        /// though their spans are adjacent single positions.
        /// </summary>
        public static string CachedString3048() => StringCache[3048] ?? LoadString(3048, 68130, 1);
        public static string CachedString3049() => StringCache[3049] ?? LoadString(3049, 68131, 1);
        public static string CachedString3050() => StringCache[3050] ?? LoadString(3050, 68132, 1);
        public static string CachedString3051() => StringCache[3051] ?? LoadString(3051, 68133, 1);
        public static string CachedString3052() => StringCache[3052] ?? LoadString(3052, 68134, 42);
        public static string CachedString3053() => StringCache[3053] ?? LoadString(3053, 68176, 50);
        public static string CachedString3054() => StringCache[3054] ?? LoadString(3054, 68226, 50);
        public static string CachedString3055() => StringCache[3055] ?? LoadString(3055, 68276, 61);
        public static string CachedString3056() => StringCache[3056] ?? LoadString(3056, 68337, 54);
        public static string CachedString3057() => StringCache[3057] ?? LoadString(3057, 68391, 31);
        public static string CachedString3058() => StringCache[3058] ?? LoadString(3058, 68422, 41);
        public static string CachedString3059() => StringCache[3059] ?? LoadString(3059, 68463, 21);
        public static string CachedString3060() => StringCache[3060] ?? LoadString(3060, 68484, 20);
        public static string CachedString3061() => StringCache[3061] ?? LoadString(3061, 68504, 19);
        public static string CachedString3062() => StringCache[3062] ?? LoadString(3062, 68523, 15);
        public static string CachedString3063() => StringCache[3063] ?? LoadString(3063, 68538, 20);
        public static string CachedString3064() => StringCache[3064] ?? LoadString(3064, 68558, 7);
        public static string CachedString3065() => StringCache[3065] ?? LoadString(3065, 68565, 15);
        public static string CachedString3066() => StringCache[3066] ?? LoadString(3066, 68580, 16);
        public static string CachedString3067() => StringCache[3067] ?? LoadString(3067, 68596, 22);
        public static string CachedString3068() => StringCache[3068] ?? LoadString(3068, 68618, 9);
        public static string CachedString3069() => StringCache[3069] ?? LoadString(3069, 68627, 12);
        public static string CachedString3070() => StringCache[3070] ?? LoadString(3070, 68639, 11);
        public static string CachedString3071() => StringCache[3071] ?? LoadString(3071, 68650, 16);
        public static string CachedString3072() => StringCache[3072] ?? LoadString(3072, 68666, 10);
        public static string CachedString3073() => StringCache[3073] ?? LoadString(3073, 68676, 10);
        public static string CachedString3074() => StringCache[3074] ?? LoadString(3074, 68686, 10);
        public static string CachedString3075() => StringCache[3075] ?? LoadString(3075, 68696, 9);
        public static string CachedString3076() => StringCache[3076] ?? LoadString(3076, 68705, 11);
        public static string CachedString3077() => StringCache[3077] ?? LoadString(3077, 68716, 8);
        public static string CachedString3078() => StringCache[3078] ?? LoadString(3078, 68724, 8);
        public static string CachedString3079() => StringCache[3079] ?? LoadString(3079, 68732, 13);
        public static string CachedString3080() => StringCache[3080] ?? LoadString(3080, 68745, 9);
        public static string CachedString3081() => StringCache[3081] ?? LoadString(3081, 68754, 10);
        public static string CachedString3082() => StringCache[3082] ?? LoadString(3082, 68764, 11);
        public static string CachedString3083() => StringCache[3083] ?? LoadString(3083, 68775, 10);
        public static string CachedString3084() => StringCache[3084] ?? LoadString(3084, 68785, 14);
        public static string CachedString3085() => StringCache[3085] ?? LoadString(3085, 68799, 9);
        public static string CachedString3086() => StringCache[3086] ?? LoadString(3086, 68808, 10);
        public static string CachedString3087() => StringCache[3087] ?? LoadString(3087, 68818, 10);
        public static string CachedString3088() => StringCache[3088] ?? LoadString(3088, 68828, 9);
        /// <summary>
        /// Size 33 at 68837, after a row of sizes mostly between 8 and 14. The next start is 68837
        /// + 33 = 68870.
        /// </summary>
        public static string CachedString3089() => StringCache[3089] ?? LoadString(3089, 68837, 33);
        public static string CachedString3090() => StringCache[3090] ?? LoadString(3090, 68870, 9);
        public static string CachedString3091() => StringCache[3091] ?? LoadString(3091, 68879, 9);
        public static string CachedString3092() => StringCache[3092] ?? LoadString(3092, 68888, 17);
        public static string CachedString3093() => StringCache[3093] ?? LoadString(3093, 68905, 11);
        public static string CachedString3094() => StringCache[3094] ?? LoadString(3094, 68916, 13);
        public static string CachedString3095() => StringCache[3095] ?? LoadString(3095, 68929, 14);
        public static string CachedString3096() => StringCache[3096] ?? LoadString(3096, 68943, 11);
        public static string CachedString3097() => StringCache[3097] ?? LoadString(3097, 68954, 9);
        public static string CachedString3098() => StringCache[3098] ?? LoadString(3098, 68963, 8);
        public static string CachedString3099() => StringCache[3099] ?? LoadString(3099, 68971, 6);
        public static string CachedString3100() => StringCache[3100] ?? LoadString(3100, 68977, 6);
        public static string CachedString3101() => StringCache[3101] ?? LoadString(3101, 68983, 10);
        public static string CachedString3102() => StringCache[3102] ?? LoadString(3102, 68993, 15);
        public static string CachedString3103() => StringCache[3103] ?? LoadString(3103, 69008, 6);
        public static string CachedString3104() => StringCache[3104] ?? LoadString(3104, 69014, 4);
        public static string CachedString3105() => StringCache[3105] ?? LoadString(3105, 69018, 11);
        public static string CachedString3106() => StringCache[3106] ?? LoadString(3106, 69029, 15);
        public static string CachedString3107() => StringCache[3107] ?? LoadString(3107, 69044, 12);
        public static string CachedString3108() => StringCache[3108] ?? LoadString(3108, 69056, 21);
        public static string CachedString3109() => StringCache[3109] ?? LoadString(3109, 69077, 11);
        public static string CachedString3110() => StringCache[3110] ?? LoadString(3110, 69088, 8);
        public static string CachedString3111() => StringCache[3111] ?? LoadString(3111, 69096, 15);
        public static string CachedString3112() => StringCache[3112] ?? LoadString(3112, 69111, 14);
        public static string CachedString3113() => StringCache[3113] ?? LoadString(3113, 69125, 10);
        public static string CachedString3114() => StringCache[3114] ?? LoadString(3114, 69135, 6);
        public static string CachedString3115() => StringCache[3115] ?? LoadString(3115, 69141, 4);
        public static string CachedString3116() => StringCache[3116] ?? LoadString(3116, 69145, 10);
        public static string CachedString3117() => StringCache[3117] ?? LoadString(3117, 69155, 5);
        public static string CachedString3118() => StringCache[3118] ?? LoadString(3118, 69160, 5);
        public static string CachedString3119() => StringCache[3119] ?? LoadString(3119, 69165, 7);
        public static string CachedString3120() => StringCache[3120] ?? LoadString(3120, 69172, 10);
        public static string CachedString3121() => StringCache[3121] ?? LoadString(3121, 69182, 21);
        public static string CachedString3122() => StringCache[3122] ?? LoadString(3122, 69203, 15);
        public static string CachedString3123() => StringCache[3123] ?? LoadString(3123, 69218, 9);
        public static string CachedString3124() => StringCache[3124] ?? LoadString(3124, 69227, 40);
        /// <summary>
        /// From index 3125 to 3138 the sizes 21 and 15 keep coming back, often in pairs. Their
        /// start positions still differ, for example 69267 and 69288, then 69303 and 69324.
        /// Repeated sizes do not mean repeated spans.
        /// </summary>
        public static string CachedString3125() => StringCache[3125] ?? LoadString(3125, 69267, 21);
        public static string CachedString3126() => StringCache[3126] ?? LoadString(3126, 69288, 15);
        public static string CachedString3127() => StringCache[3127] ?? LoadString(3127, 69303, 21);
        public static string CachedString3128() => StringCache[3128] ?? LoadString(3128, 69324, 15);
        public static string CachedString3129() => StringCache[3129] ?? LoadString(3129, 69339, 11);
        /// <summary>
        /// Fifty-five units starting at 69350. This accessor sits between the repeating 21 and 15
        /// sizes and pushes the start of index 3131 to 69405.
        /// </summary>
        public static string CachedString3130() => StringCache[3130] ?? LoadString(3130, 69350, 55);
        public static string CachedString3131() => StringCache[3131] ?? LoadString(3131, 69405, 21);
        public static string CachedString3132() => StringCache[3132] ?? LoadString(3132, 69426, 15);
        public static string CachedString3133() => StringCache[3133] ?? LoadString(3133, 69441, 53);
        public static string CachedString3134() => StringCache[3134] ?? LoadString(3134, 69494, 21);
        public static string CachedString3135() => StringCache[3135] ?? LoadString(3135, 69515, 15);
        public static string CachedString3136() => StringCache[3136] ?? LoadString(3136, 69530, 40);
        public static string CachedString3137() => StringCache[3137] ?? LoadString(3137, 69570, 21);
        public static string CachedString3138() => StringCache[3138] ?? LoadString(3138, 69591, 15);
        public static string CachedString3139() => StringCache[3139] ?? LoadString(3139, 69606, 39);
        public static string CachedString3140() => StringCache[3140] ?? LoadString(3140, 69645, 23);
        public static string CachedString3141() => StringCache[3141] ?? LoadString(3141, 69668, 17);
        public static string CachedString3142() => StringCache[3142] ?? LoadString(3142, 69685, 8);
        public static string CachedString3143() => StringCache[3143] ?? LoadString(3143, 69693, 49);
        public static string CachedString3144() => StringCache[3144] ?? LoadString(3144, 69742, 22);
        public static string CachedString3145() => StringCache[3145] ?? LoadString(3145, 69764, 16);
        public static string CachedString3146() => StringCache[3146] ?? LoadString(3146, 69780, 6);
        public static string CachedString3147() => StringCache[3147] ?? LoadString(3147, 69786, 12);
        public static string CachedString3148() => StringCache[3148] ?? LoadString(3148, 69798, 17);
        public static string CachedString3149() => StringCache[3149] ?? LoadString(3149, 69815, 16);
        public static string CachedString3150() => StringCache[3150] ?? LoadString(3150, 69831, 4);
        public static string CachedString3151() => StringCache[3151] ?? LoadString(3151, 69835, 23);
        /// <summary>
        /// The largest size in the block: 1340 units from 69858. It ends just before 71198, the
        /// start of index 3153. The fallback call here is no different from the others, so the
        /// check-then-load shape is the same whatever the size.
        /// </summary>
        public static string CachedString3152() => StringCache[3152] ?? LoadString(3152, 69858, 1340);
        /// <summary>
        /// Starts at 71198, the value left by the 1340-unit span before it (69858 + 1340). Sizes
        /// drop back to the small ranges here, beginning with 27 units.
        /// </summary>
        public static string CachedString3153() => StringCache[3153] ?? LoadString(3153, 71198, 27);
        public static string CachedString3154() => StringCache[3154] ?? LoadString(3154, 71225, 14);
        public static string CachedString3155() => StringCache[3155] ?? LoadString(3155, 71239, 53);
        public static string CachedString3156() => StringCache[3156] ?? LoadString(3156, 71292, 28);
        public static string CachedString3157() => StringCache[3157] ?? LoadString(3157, 71320, 28);
        public static string CachedString3158() => StringCache[3158] ?? LoadString(3158, 71348, 29);
        public static string CachedString3159() => StringCache[3159] ?? LoadString(3159, 71377, 40);
        public static string CachedString3160() => StringCache[3160] ?? LoadString(3160, 71417, 17);
        public static string CachedString3161() => StringCache[3161] ?? LoadString(3161, 71434, 19);
        public static string CachedString3162() => StringCache[3162] ?? LoadString(3162, 71453, 24);
        public static string CachedString3163() => StringCache[3163] ?? LoadString(3163, 71477, 26);
        public static string CachedString3164() => StringCache[3164] ?? LoadString(3164, 71503, 35);
        public static string CachedString3165() => StringCache[3165] ?? LoadString(3165, 71538, 34);
        public static string CachedString3166() => StringCache[3166] ?? LoadString(3166, 71572, 45);
        public static string CachedString3167() => StringCache[3167] ?? LoadString(3167, 71617, 20);
        public static string CachedString3168() => StringCache[3168] ?? LoadString(3168, 71637, 24);
        /// <summary>
        /// A two-unit span at 71661, reached by adding the previous size 24 to 71637. Index 3170
        /// then starts at 71663.
        /// </summary>
        public static string CachedString3169() => StringCache[3169] ?? LoadString(3169, 71661, 2);
        public static string CachedString3170() => StringCache[3170] ?? LoadString(3170, 71663, 11);
        public static string CachedString3171() => StringCache[3171] ?? LoadString(3171, 71674, 8);
        public static string CachedString3172() => StringCache[3172] ?? LoadString(3172, 71682, 8);
        public static string CachedString3173() => StringCache[3173] ?? LoadString(3173, 71690, 11);
        public static string CachedString3174() => StringCache[3174] ?? LoadString(3174, 71701, 11);
        public static string CachedString3175() => StringCache[3175] ?? LoadString(3175, 71712, 7);
        public static string CachedString3176() => StringCache[3176] ?? LoadString(3176, 71719, 6);
        public static string CachedString3177() => StringCache[3177] ?? LoadString(3177, 71725, 49);
        public static string CachedString3178() => StringCache[3178] ?? LoadString(3178, 71774, 18);
        public static string CachedString3179() => StringCache[3179] ?? LoadString(3179, 71792, 20);
        public static string CachedString3180() => StringCache[3180] ?? LoadString(3180, 71812, 7);
        public static string CachedString3181() => StringCache[3181] ?? LoadString(3181, 71819, 9);
        public static string CachedString3182() => StringCache[3182] ?? LoadString(3182, 71828, 8);
        public static string CachedString3183() => StringCache[3183] ?? LoadString(3183, 71836, 14);
        public static string CachedString3184() => StringCache[3184] ?? LoadString(3184, 71850, 10);
        public static string CachedString3185() => StringCache[3185] ?? LoadString(3185, 71860, 6);
        public static string CachedString3186() => StringCache[3186] ?? LoadString(3186, 71866, 12);
        public static string CachedString3187() => StringCache[3187] ?? LoadString(3187, 71878, 16);
        public static string CachedString3188() => StringCache[3188] ?? LoadString(3188, 71894, 12);
        public static string CachedString3189() => StringCache[3189] ?? LoadString(3189, 71906, 16);
        public static string CachedString3190() => StringCache[3190] ?? LoadString(3190, 71922, 17);
        public static string CachedString3191() => StringCache[3191] ?? LoadString(3191, 71939, 21);
        /// <summary>
        /// Another row of long spans: 71, 53, 67, 67 and 70 units, from 71960 to 72288. For
        /// example, 72084 + 67 = 72151, the start of index 3195.
        /// </summary>
        public static string CachedString3192() => StringCache[3192] ?? LoadString(3192, 71960, 71);
        public static string CachedString3193() => StringCache[3193] ?? LoadString(3193, 72031, 53);
        public static string CachedString3194() => StringCache[3194] ?? LoadString(3194, 72084, 67);
        public static string CachedString3195() => StringCache[3195] ?? LoadString(3195, 72151, 67);
        public static string CachedString3196() => StringCache[3196] ?? LoadString(3196, 72218, 70);
        public static string CachedString3197() => StringCache[3197] ?? LoadString(3197, 72288, 16);
        public static string CachedString3198() => StringCache[3198] ?? LoadString(3198, 72304, 18);
        /// <summary>
        /// Ninety-one units starting at 72322. Index 3200 therefore begins at 72413.
        /// </summary>
        public static string CachedString3199() => StringCache[3199] ?? LoadString(3199, 72322, 91);
        /// <summary>
        /// Size 118, the second largest in this block, at 72413. It ends just before 72531, where
        /// index 3201 starts. As with the 1340-unit entry, only the size sets the next start.
        /// </summary>
        public static string CachedString3200() => StringCache[3200] ?? LoadString(3200, 72413, 118);
        public static string CachedString3201() => StringCache[3201] ?? LoadString(3201, 72531, 40);
        public static string CachedString3202() => StringCache[3202] ?? LoadString(3202, 72571, 7);
        public static string CachedString3203() => StringCache[3203] ?? LoadString(3203, 72578, 13);
        public static string CachedString3204() => StringCache[3204] ?? LoadString(3204, 72591, 15);
        public static string CachedString3205() => StringCache[3205] ?? LoadString(3205, 72606, 21);
        public static string CachedString3206() => StringCache[3206] ?? LoadString(3206, 72627, 16);
        public static string CachedString3207() => StringCache[3207] ?? LoadString(3207, 72643, 46);
        public static string CachedString3208() => StringCache[3208] ?? LoadString(3208, 72689, 34);
        /// <summary>
        /// Sixty-three units from 72723, followed by sizes 51, 27 and 51. Adding them in turn gives
        /// the starts 72786, 72837 and 72864.
        /// </summary>
        public static string CachedString3209() => StringCache[3209] ?? LoadString(3209, 72723, 63);
        public static string CachedString3210() => StringCache[3210] ?? LoadString(3210, 72786, 51);
        public static string CachedString3211() => StringCache[3211] ?? LoadString(3211, 72837, 27);
        public static string CachedString3212() => StringCache[3212] ?? LoadString(3212, 72864, 51);
        public static string CachedString3213() => StringCache[3213] ?? LoadString(3213, 72915, 30);
        public static string CachedString3214() => StringCache[3214] ?? LoadString(3214, 72945, 20);
        public static string CachedString3215() => StringCache[3215] ?? LoadString(3215, 72965, 16);
        public static string CachedString3216() => StringCache[3216] ?? LoadString(3216, 72981, 16);
        public static string CachedString3217() => StringCache[3217] ?? LoadString(3217, 72997, 9);
        public static string CachedString3218() => StringCache[3218] ?? LoadString(3218, 73006, 13);
        public static string CachedString3219() => StringCache[3219] ?? LoadString(3219, 73019, 7);
        public static string CachedString3220() => StringCache[3220] ?? LoadString(3220, 73026, 7);
        public static string CachedString3221() => StringCache[3221] ?? LoadString(3221, 73033, 11);
        public static string CachedString3222() => StringCache[3222] ?? LoadString(3222, 73044, 7);
        public static string CachedString3223() => StringCache[3223] ?? LoadString(3223, 73051, 9);
        public static string CachedString3224() => StringCache[3224] ?? LoadString(3224, 73060, 7);
        public static string CachedString3225() => StringCache[3225] ?? LoadString(3225, 73067, 17);
        /// <summary>
        /// The last accessor: index 3226, 22 units from 73084, ending just before 73106. Any
        /// accessor added after it would, to keep the spans back to back, start at 73106 and use
        /// index 3227. StringCache must also accept that index.
        /// </summary>
        public static string CachedString3226() => StringCache[3226] ?? LoadString(3226, 73084, 22);
    }
}

/*
 * Resolves a call by its name and returns the handler's result. A lookup table turns the name into
 * an index, and a switch on that index runs the matching member, sometimes with an extra flag or
 * number argument, or returns a constant directly. The table is stored in spr៝.ᡋ, so it is built
 * on the first lookup and reused by every later call on any instance. If the name is null or has
 * no entry, the call goes to the external handler held in mps. Results from mps are normalized
 * before they are returned: a string is checked for an error, an int becomes a double, a flat
 * array is wrapped, and an lt reference is resolved through another ᜀ overload.
 */
using System;
using System.Collections;
using System.Collections.Generic;

internal partial class sprᮧ
{
    private object ទ(wn call, abl context)
    {
        // The name is read once for the table lookup. A null name skips the table and goes
        // straight to the mps path below.
        string name = call.ᜀ();
        if (name != null)
        {
            // The table is built lazily, only while spr៝.ᡋ is still null. Later calls, including
            // calls on other instances, reuse the stored dictionary.
            if (spr៝.ᡋ == null)
            {
                // The capacity of 348 equals the number of entries, indices 0 to 347, so filling
                // the dictionary never makes it grow. Each index matches one case label in the
                // switch below. Adding a name therefore needs both a new entry and a case with the
                // same number, or the name will fall through to mps.
                Dictionary<string, int> names = new Dictionary<string, int>(348)
                {
                    {"",0},{"",1},{"",2},{"",3},{"",4},{"",5},{"",6},{"",7},{"",8},{"",9},
                    {"",10},{"",11},{"",12},{"",13},{"",14},{"",15},{"",16},{"",17},{"",18},{"",19},
                    {"",20},{"",21},{"",22},{"",23},{"",24},{"",25},{"",26},{"",27},{"",28},{"",29},
                    {"",30},{"",31},{"",32},{"",33},{"",34},{"",35},{"",36},{"",37},{"",38},{"",39},
                    {"",40},{"",41},{"",42},{"",43},{"",44},{"",45},{"",46},{"",47},{"",48},{"",49},
                    {"",50},{"",51},{"",52},{"",53},{"",54},{"",55},{"",56},{"",57},{"",58},{"",59},
                    {"",60},{"",61},{"",62},{"",63},{"",64},{"",65},{"",66},{"",67},{"",68},{"",69},
                    {"",70},{"",71},{"",72},{"",73},{"",74},{"",75},{"",76},{"",77},{"",78},{"",79},
                    {"",80},{"",81},{"",82},{"",83},{"",84},{"",85},{"",86},{"",87},{"",88},{"",89},
                    {"",90},{"",91},{"",92},{"",93},{"",94},{"",95},{"",96},{"",97},{"",98},{"",99},
                    {"",100},{"",101},{"",102},{"",103},{"",104},{"",105},{"",106},{"",107},{"",108},{"",109},
                    {"",110},{"",111},{"",112},{"",113},{"",114},{"",115},{"",116},{"",117},{"",118},{"",119},
                    {"",120},{"",121},{"",122},{"",123},{"",124},{"",125},{"",126},{"",127},{"",128},{"",129},
                    {"",130},{"",131},{"",132},{"",133},{"",134},{"",135},{"",136},{"",137},{"",138},{"",139},
                    {"",140},{"",141},{"",142},{"",143},{"",144},{"",145},{"",146},{"",147},{"",148},{"",149},
                    {"",150},{"",151},{"",152},{"",153},{"",154},{"",155},{"",156},{"",157},{"",158},{"",159},
                    {"",160},{"",161},{"",162},{"",163},{"",164},{"",165},{"",166},{"",167},{"",168},{"",169},
                    {"",170},{"",171},{"",172},{"",173},{"",174},{"",175},{"",176},{"",177},{"",178},{"",179},
                    {"",180},{"",181},{"",182},{"",183},{"",184},{"",185},{"",186},{"",187},{"",188},{"",189},
                    {"",190},{"",191},{"",192},{"",193},{"",194},{"",195},{"",196},{"",197},{"",198},{"",199},
                    {"",200},{"",201},{"",202},{"",203},{"",204},{"",205},{"",206},{"",207},{"",208},{"",209},
                    {"",210},{"",211},{"",212},{"",213},{"",214},{"",215},{"",216},{"",217},{"",218},{"",219},
                    {"",220},{"",221},{"",222},{"",223},{"",224},{"",225},{"",226},{"",227},{"",228},{"",229},
                    {"",230},{"",231},{"",232},{"",233},{"",234},{"",235},{"",236},{"",237},{"",238},{"",239},
                    {"",240},{"",241},{"",242},{"",243},{"",244},{"",245},{"",246},{"",247},{"",248},{"",249},
                    {"",250},{"",251},{"",252},{"",253},{"",254},{"",255},{"",256},{"",257},{"",258},{"",259},
                    {"",260},{"",261},{"",262},{"",263},{"",264},{"",265},{"",266},{"",267},{"",268},{"",269},
                    {"",270},{"",271},{"",272},{"",273},{"",274},{"",275},{"",276},{"",277},{"",278},{"",279},
                    {"",280},{"",281},{"",282},{"",283},{"",284},{"",285},{"",286},{"",287},{"",288},{"",289},
                    {"",290},{"",291},{"",292},{"",293},{"",294},{"",295},{"",296},{"",297},{"",298},{"",299},
                    {"",300},{"",301},{"",302},{"",303},{"",304},{"",305},{"",306},{"",307},{"",308},{"",309},
                    {"",310},{"",311},{"",312},{"",313},{"",314},{"",315},{"",316},{"",317},{"",318},{"",319},
                    {"",320},{"",321},{"",322},{"",323},{"",324},{"",325},{"",326},{"",327},{"",328},{"",329},
                    {"",330},{"",331},{"",332},{"",333},{"",334},{"",335},{"",336},{"",337},{"",338},{"",339},
                    {"",340},{"",341},{"",342},{"",343},{"",344},{"",345},{"",346},{"",347}
                };
                // The dictionary is stored only after its initializer has finished, so the shared
                // field goes directly from null to a complete table.
                spr៝.ᡋ = names;
            }
            int index;
            // A name with no entry leaves the switch path entirely and is handed to mps.
            if (spr៝.ᡋ.TryGetValue(name, out index))
            {
                // Several labels share one handler, so those names are aliases for the same work.
                // Where the same handler appears with different extra arguments, those arguments
                // select the variant of the overloaded member.
                switch (index)
                {
                    // Every case returns, so once a case is matched, control never reaches the mps
                    // code after the switch.
                    case 0: return ᜁ(call, context);
                    case 1: case 2: return ᜐ(call, context);
                    case 3: return ᜀ(call, context);
                    case 4: return mrr(call, context);
                    case 5: return mrv(call, context);
                    case 6: return ᜊ(call, context);
                    case 7: case 8: return ᜎ(call, context);
                    case 9: return ᝠ(call, context);
                    case 10: return mrw(call, context);
                    case 11: return ᜋ(call, context);
                    case 12: return ᜈ(call, context);
                    case 13: return ᜇ(call, context);
                    case 14: return ᜉ(call, context);
                    // This uses the four-flag overload of ᜀ with every flag false. Other cases
                    // call the same overload with true, true, true, false or with false, false,
                    // true, false.
                    case 15: return ᜀ(call, context, false, false, false, false);
                    case 16: case 17: return mrs(call, context);
                    case 18: case 19: return mrl(call, context);
                    case 20: case 21: return mro(call, context);
                    case 22: case 23: case 24: case 25: case 26:
                    case 27: case 28: case 29: case 30: case 31: return ᜎ(call, context);
                    case 32: return ក(call, context);
                    case 33: return mpz(call, context);
                    case 34: return គ(call, context);
                    case 35: return ᜢ(call, context);
                    case 36: return ᜟ(call, context);
                    case 37: return ᜡ(call, context);
                    case 38: return mqc(call, context);
                    case 39: return mqd(call, context);
                    // The trailing number picks the variant of ᜂ. The same handler is also reached
                    // with 1 at cases 199 and 205, and with no number at case 275.
                    case 40: return ᜂ(call, context, 2);
                    case 41: return ᜠ(call, context);
                    case 42: return ᝄ(call, context);
                    case 43: return ᝅ(call, context);
                    case 44: case 45: return ᜤ(call, context);
                    case 46: case 47: return ᜥ(call, context);
                    case 48: return ᜎ(call, context);
                    case 49: return msd(call, context);
                    case 50: return ᜦ(call, context);
                    case 51: return ᜎ(call, context);
                    case 52: return ᜑ(call, context);
                    case 53: return mrc(call, context);
                    case 54: return mrt(call, context);
                    case 55: return mry(call, context);
                    case 56: return ᜩ(call, context);
                    case 57: return ᜨ(call, context);
                    case 58: return ᜧ(call, context);
                    case 59: return mrl(call, context);
                    case 60: case 61: return mrn(call, context);
                    case 62: case 63: case 64: case 65:
                    case 66: case 67: case 68: case 69: return ᜎ(call, context);
                    case 70: return ᜅ(call, context, 2);
                    case 71: return ᜎ(call, context);
                    // The boolean chooses between two forms of ᜊ. Index 72 passes true, while
                    // indices 73 to 83 all pass false, and index 6 uses the form without a flag.
                    case 72: return ᜊ(call, context, true);
                    case 73: case 74: case 75: case 76: case 77: case 78:
                    case 79: case 80: case 81: case 82: case 83: return ᜊ(call, context, false);
                    case 84: return mqs(call, context);
                    case 85: return mqu(call, context);
                    case 86: return mqv(call, context);
                    case 87: return ᜄ(call, context, 0);
                    case 88: return mqw(call, context);
                    case 89: return msc(call, context);
                    case 90: case 91: return ᜎ(call, context);
                    case 92: return ᜀ(call, context, true, true, true, false);
                    case 93: return វ(call, context);
                    case 94: return ᜎ(call, context);
                    case 95: case 96: return mqx(call, context);
                    case 97: case 98: return ᜎ(call, context);
                    case 99: return ᜎ(call, context);
                    // The call's name is fetched again and passed as the third argument, so the
                    // handler receives the name it was invoked under.
                    case 100: return ᜀ(call, context, call.ᜀ());
                    case 101: return ᜎ(call, context);
                    case 102: return ឤ(call, context);
                    case 103: case 104: return ᜎ(call, context);
                    case 105: return mqp(call, context);
                    case 106: return ឣ(call, context);
                    case 107: return ᜅ(call, context);
                    case 108: return ខ(call, context);
                    case 109: return ᜎ(call, context);
                    case 110: return ᜎ(call, context);
                    case 111: return ᜎ(call, context);
                    // This is delegated to the static helper on wj. The current instance is passed
                    // along with the call and context.
                    case 112: return false;
                    case 113: return mqe(call, context);
                    case 114: return mrf(call, context);
                    case 115: return ᜄ(call, context, false);
                    case 116: return ᜄ(call, context, true);
                    case 117: return mqf(call, context);
                    case 118: case 119: return ᜎ(call, context);
                    case 120: return ជ(call, context);
                    case 121: return ឆ(call, context);
                    case 122: return mrh(call, context);
                    case 123: return ច(call, context);
                    case 124: return ឝ(call, context);
                    case 125: return ង(call, context);
                    case 126: return ឃ(call, context);
                    case 127: return mrb(call, context);
                    case 128: return mrb(call, context);
                    case 129: return ន(call, context);
                    case 130: return mrg(call, context);
                    case 131: return ᜎ(call, context);
                    case 132: return mrd(call, context);
                    case 133: return ᜀ(call, context, true, true, true, false);
                    // Indices 134 to 136, 141 to 145 and 147 to 154 all reach ᜀ with 1, while 146
                    // and 155 pass 2. The number therefore groups many names into two variants.
                    case 134: case 135: case 136: return ᜀ(call, context, 1);
                    case 137: return wj.ᜀ(this, call, context);
                    case 138: return mqo(call, context);
                    case 139: return ᜎ(call, context);
                    case 140: return ᝫ(call, context);
                    case 141: case 142: case 143: case 144: case 145: return ᜀ(call, context, 1);
                    case 146: return ᜀ(call, context, 2);
                    case 147: case 148: case 149: case 150:
                    case 151: case 152: case 153: case 154: return ᜀ(call, context, 1);
                    case 155: return ᜀ(call, context, 2);
                    // Both names reach ᜁ with 255. Index 0 reaches the same member without the
                    // number.
                    case 156: case 157: return ᜁ(call, context, 255);
                    case 158: return ᝪ(call, context);
                    case 159: return ᝩ(call, context);
                    case 160: return ᝨ(call, context);
                    case 161: return ᜅ(call, context, 2);
                    case 162: return ᜎ(call, context);
                    case 163: return ᝧ(call, context);
                    case 164: return ᝦ(call, context);
                    case 165: return ᝣ(call, context);
                    case 166: case 167: return mqp(call, context);
                    case 168: return ᝥ(call, context);
                    case 169: case 170: return ᝤ(call, context);
                    case 171: return ᝢ(call, context);
                    case 172: return mqp(call, context);
                    case 173: return ᝡ(call, context);
                    case 174: return mqr(call, context);
                    case 175: return mqp(call, context);
                    case 176: return ᜎ(call, context);
                    case 177: return mqq(call, context);
                    case 178: return mqp(call, context);
                    case 179: return ᜀ(call, context, true, true, true, false);
                    case 180: return ᜀ(call, context, false);
                    case 181: return mrb(call, context);
                    case 182: return ᜇ(call, context, false);
                    case 183: return ᜇ(call, context, true);
                    case 184: return ᜈ(call, context, false);
                    case 185: return ᜈ(call, context, true);
                    case 186: return ᝂ(call, context);
                    case 187: return ᜄ(call, context);
                    case 188: return ᜎ(call, context);
                    case 189: return ᜃ(call, context);
                    case 190: return ᝈ(call, context);
                    case 191: case 192: return ᜎ(call, context);
                    case 193: return ᝬ(call, context);
                    case 194: return ᜉ(call, context, false);
                    case 195: return ᝮ(call, context);
                    case 196: return mqk(call, context);
                    case 197: return mqm(call, context);
                    case 198: return mra(call, context);
                    case 199: return ᜂ(call, context, 1);
                    case 200: return ᜎ(call, context);
                    case 201: return ᜅ(call, context, false);
                    case 202: return ᜅ(call, context, true);
                    case 203: return mql(call, context);
                    case 204: return mqn(call, context);
                    case 205: return ᜂ(call, context, 1);
                    case 206: return ᜅ(call, context, 1);
                    case 207: return ᜂ(call, context, 2);
                    case 208: return ᝰ(call, context);
                    case 209: return ᝆ(call, context);
                    case 210: return ᜄ(call, context, 1);
                    case 211: return mrb(call, context);
                    case 212: return ᝯ(call, context);
                    case 213: return ᜀ(call, context, true, true, true, false);
                    case 214: return mqp(call, context);
                    // This returns the value of bfh.ᜂ without evaluating the call or its
                    // arguments.
                    case 215: return bfh.ᜂ;
                    case 216: return ᜎ(call, context);
                    case 217: return ញ(call, context);
                    case 218: return mrp(call, context);
                    // DateTime.Now is read on every call, so the result includes the current time
                    // of day and changes between calls.
                    case 219: return DateTime.Now;
                    case 220: return ᜎ(call, context);
                    case 221: return mrq(call, context);
                    case 222: return ᜮ(call, context);
                    case 223: return ᜰ(call, context);
                    case 224: return ᜯ(call, context);
                    case 225: return ᜪ(call, context);
                    case 226: return ᜭ(call, context);
                    case 227: case 228: case 229: case 230: return ᜎ(call, context);
                    case 231: case 232: case 233: case 234: return ᜎ(call, context);
                    case 235: return mqi(call, context);
                    case 236: return mqj(call, context);
                    case 237: return ᝑ(call, context);
                    case 238: return ᜅ(call, context, 1);
                    case 239: return ᝐ(call, context);
                    case 240: return ᜎ(call, context);
                    // This returns the constant pi as a double without evaluating the call.
                    case 241: return 3.141592653589793;
                    case 242: return ᜱ(call, context);
                    case 243: return ឡ(call, context);
                    case 244: case 245: case 246: return ᜎ(call, context);
                    case 247: return ᝇ(call, context);
                    case 248: return ᝎ(call, context);
                    case 249: return mqg(call, context);
                    case 250: return ᜫ(call, context);
                    case 251: return ᝏ(call, context);
                    case 252: return ᜬ(call, context);
                    case 253: return ᜎ(call, context);
                    case 254: return ᝌ(call, context);
                    case 255: return ᜎ(call, context);
                    case 256:
                    {
                        // A new Random is created on every call. NextDouble returns a value
                        // greater than or equal to 0.0 and less than 1.0.
                        Random random = new Random();
                        return random.NextDouble();
                    }
                    case 257: return ᜎ(call, context);
                    case 258: return ᝋ(call, context);
                    case 259: return ᝊ(call, context);
                    case 260: return ᜎ(call, context);
                    case 261: return ᝉ(call, context);
                    case 262: return ᜂ(call, context, false);
                    case 263: return ᜂ(call, context, true);
                    case 264: return mqh(call, context);
                    case 265: return ᜆ(call, context, false);
                    case 266: return ᜆ(call, context, true);
                    case 267: return ᜎ(call, context);
                    // The integer sets 0, -1 and 1 select variants of ᜃ. Cases 272 and 273 use its
                    // boolean form instead, and case 189 uses the form with no extra argument.
                    case 268: return ᜃ(call, context, 0);
                    case 269: return ᜃ(call, context, -1);
                    case 270: return ᜃ(call, context, 1);
                    case 271: return ᝍ(call, context);
                    case 272: return ᜃ(call, context, false);
                    case 273: return ᜃ(call, context, true);
                    case 274: return ឞ(call, context);
                    case 275: return ᜂ(call, context);
                    case 276: return mru(call, context);
                    case 277: return mrx(call, context);
                    case 278: return ᜀ(call, context, true, true, true, false);
                    case 279: return ហ(call, context);
                    case 280: return ᜅ(call, context, 2);
                    case 281: return ᜀ(call, context, true);
                    case 282: return ᜆ(call, context);
                    case 283: return ᜎ(call, context);
                    case 284: return ᜎ(call, context);
                    case 285: return mri(call, context);
                    case 286: return ᜀ(call, context, false, false, true, false);
                    case 287: return mrj(call, context);
                    case 288: return ᜀ(call, context, false, false, true, false);
                    case 289: return ᜅ(call, context, 2);
                    case 290: return msa(call, context);
                    case 291: return mrz(call, context);
                    case 292: return mrk(call, context);
                    case 293: return mrl(call, context);
                    case 294: case 295: return mrm(call, context);
                    case 296: return mre(call, context);
                    case 297: return ᜀ(call, context, true, true, true, false);
                    case 298: case 299: case 300: return ᜅ(call, context, 2);
                    case 301: return ស(call, context);
                    case 302: return ᜏ(call, context);
                    case 303: case 304: case 305: return ᜎ(call, context);
                    case 306: return ᜍ(call, context);
                    case 307: return ᜌ(call, context);
                    case 308: return mqa(call, context);
                    case 309: return ថ(call, context);
                    case 310: return ភ(call, context);
                    case 311: return mqt(call, context);
                    case 312: return mqb(call, context);
                    case 313: return ᝁ(call, context);
                    case 314: return ផ(call, context);
                    case 315: return ᜅ(call, context, 1);
                    case 316: return ᝀ(call, context);
                    case 317: return true;
                    // This returns true without evaluating the call. Index 112 returns false in
                    // the same way.
                    case 318: return ព(call, context);
                    case 319: return ᝃ(call, context);
                    case 320: return DateTime.Today;
                    // DateTime.Today gives the current date with its time part set to midnight.
                    // Unlike index 219, the value only changes when the date changes.
                    case 321: return mqp(call, context);
                    case 322: return ᜄ(call, context, 3);
                    case 323: return ᜄ(call, context, 4);
                    case 324: return ᜄ(call, context, 5);
                    case 325: return ᜉ(call, context, true);
                    case 326: return ប(call, context);
                    case 327: return ᜀ(call, context, true, true, true, false);
                    case 328: return ᜀ(call, context, false, false, true, false);
                    case 329: return ᜀ(call, context, true, true, true, false);
                    case 330: return ᜀ(call, context, false, false, true, false);
                    case 331: return msb(call, context);
                    case 332: return afq.ᜀ(this, call, context);
                    // This is delegated to the static helper on afq, following the same pattern as
                    // wj at index 137.
                    case 333: return ឌ(call, context);
                    case 334: return ឈ(call, context);
                    case 335: return ᜀ(call, context, "");
                    case 336: case 337: return ត(call, context);
                    case 338: case 339: return ណ(call, context);
                    case 340: return ᜄ(call, context, 2);
                    case 341: case 342: case 343: return ᜎ(call, context);
                    case 344: case 345: return ឍ(call, context);
                    case 346: return ᜎ(call, context);
                    case 347: return ᜅ(call, context, 1);
                }
            }
        }

        // With no external handler there is nothing left to try, so the result is the value bfh.ᜃ.
        if (mps == null)
            return bfh.ᜃ;

        // The arguments list starts empty and is passed to mps as its own parameter, separate from
        // state.
        ArrayList arguments = new ArrayList();
        // State is positional. Index 0 is mpu, index 1 is the result of context.kco().ouz(), index
        // 2 is context, index 3 is references and index 4 is details, so mps can read each item by
        // its slot.
        ArrayList state = new ArrayList();
        state.Add(mpu);
        state.Add(context.kco().ouz());
        state.Add(context);
        ArrayList references = new ArrayList();
        aak details = new aak();
        // This overload receives the empty arguments list, references list and details object, so
        // whatever it places in them reaches mps. References and details are appended to state
        // only after it returns, which keeps their slots at 3 and 4.
        ᜀ(call, context, arguments, references, details);
        state.Add(references);
        state.Add(details);
        // The name is read from the call again rather than taken from the local, so a null name
        // reaches mps as null.
        object result = mps.ᜀ(call.ᜀ(), arguments, state);

        // A null result is passed back unchanged.
        if (result == null)
            return result;
        if (result is string)
        {
            bool isError = false;
            // ahd.ᜁ examines the string and sets isError. When the flag is set, the bfh it returns
            // replaces the string; otherwise the original string is returned.
            bfh error = ahd.ᜁ((string)result, out isError);
            if (isError)
                return error;
            return result;
        }
        // A boxed int is unboxed and widened, so 7 becomes 7.0. Other numeric types such as long
        // are not converted here and pass out unchanged at the lt check.
        if (result is int)
            return (double)(int)result;
        if (result is object[])
        {
            // Because of array covariance, a jagged object[][] also matches object[]. It must be
            // checked here, before the wrapping step, so that it is returned as it is.
            if (result is object[][])
                return result;
            // A flat array becomes a single-row jagged array. For example, {1, 2} becomes {{1,
            // 2}}, which gives callers the same shape as an object[][] result.
            object[] wrapped = new object[1];
            wrapped[0] = result;
            return wrapped;
        }
        // Any other type that is not an lt, including bool, double and DateTime, is returned
        // exactly as mps produced it.
        if (!(result is lt))
            return result;

        // An lt result is not returned directly. Its ᜇ() value and the four fields of the apx from
        // ᜆ() are passed to another ᜀ overload, whose result is returned instead.
        lt reference = (lt)result;
        apx area = reference.ᜆ();
        // The first flag is false whenever context is null and otherwise takes the value of
        // context.kdi(). The last argument is always true on this path.
        return ᜀ(call, reference.ᜇ(), context, area.nwh, area.ᜁ, area.ᜂ, area.ᜃ, context != null && context.kdi(), true);
    }
}

/*
 * Turns a language code into a display name read from the project's resource strings, choosing one
 * of three lookup tables by where the code came from. Application codes use two-letter bases or
 * hyphenated script and region forms. MemoQ codes use three-letter bases with optional hyphenated
 * region suffixes, and Memsource codes use two-letter bases with underscore-joined parts. The
 * input is lowercased before matching, and an unmatched code, or any tool value other than the two
 * handled ones, returns the caller's fallback name, or an empty string when that is null. The
 * class keeps no state, so calls need no particular order and share nothing.
 */
using System;

namespace TME {
    /// <summary>
    /// Static class with no fields; the single method's result depends only on its arguments and on
    /// what the generated resource class returns for each property.
    /// </summary>
    public static class TermAppResourceHelpers {
        /// <summary>
        /// Returns a display name for langCode. When isAppLanguageCode is true, catTool is never
        /// read. When it is false, catTool picks the MemoQ or Memsource table. For example, ("en",
        /// true, any tool, "x") returns Language_English_Generic. ("en_GB", false, Memsource, null)
        /// is lowercased to "en_gb" and returns Language_English_UnitedKingdom. ("en_GB", false,
        /// MemoQ, null) returns an empty string, because MemoQ's label for that variant is
        /// "eng-gb". The method never returns null.
        /// </summary>
        public static string GetLocalizedLanguageName(string langCode, bool isAppLanguageCode, TermAppCatTool catTool, string fallbackLanguageName) {
            // This check must stay ahead of the lowercasing call, which would otherwise fail on a
            // null reference. An empty string is not null and passes, matches no label in any
            // table, and ends at the fallback.
            if(langCode == null) { throw new ArgumentNullException(nameof(langCode)); }

            // The parameter is reused for the lowercased form. Because of that, every case label
            // below is written in lowercase, and any label added with an uppercase letter could
            // never match. The invariant culture keeps matching independent of the machine's
            // culture; under a Turkish culture an ordinary lowercase conversion of "IS" would not
            // give "is". Whitespace is not trimmed, so " en" matches nothing and returns the
            // fallback.
            langCode = langCode.ToLowerInvariant();

            // The application flag takes precedence. A true value selects the application table
            // even when catTool holds MemoQ or Memsource, so callers must pass false to reach
            // either tool table.
            if(isAppLanguageCode) {
                // The application table accepts bare two-letter codes plus a few hyphenated forms
                // with a region, or with a script and a region, such as "sr-latn-cs". It has no
                // underscore forms, so "pt_br" reaches the default here even though Memsource
                // would accept it.
                switch(langCode) {
                    // Each case returns at once, so there is no fall-through and label order has
                    // no effect. C# rejects duplicate string labels within one switch, so a code
                    // maps to exactly one resource per table. The same code may still map to
                    // different resources in different tables.
                    case "af": return Properties.Resources.Language_Afrikaans_Generic;
                    case "az": return Properties.Resources.Language_Azeri_Generic;
                    case "be": return Properties.Resources.Language_Belarusian_Generic;
                    case "bg": return Properties.Resources.Language_Bulgarian_Generic;
                    case "bs": return Properties.Resources.Language_Bosnian_Generic;
                    // Bosnian is matched bare or with both script and region. A form with only a
                    // region, such as "bs-ba", matches no label and falls to the default.
                    case "bs-cyrl-ba": return Properties.Resources.Language_Bosnian_Cyrillic_BosniaHerzegovina;
                    case "bs-latn-ba": return Properties.Resources.Language_Bosnian_Latin_BosniaHerzegovina;
                    case "ca": return Properties.Resources.Language_Catalan_Generic;
                    case "cs": return Properties.Resources.Language_Czech_Generic;
                    case "cy": return Properties.Resources.Language_Welsh_Generic;
                    case "da": return Properties.Resources.Language_Danish_Generic;
                    case "de": return Properties.Resources.Language_German_Generic;
                    case "el": return Properties.Resources.Language_Greek_Generic;
                    case "en": return Properties.Resources.Language_English_Generic;
                    case "es": return Properties.Resources.Language_Spanish_Generic;
                    case "et": return Properties.Resources.Language_Estonian_Generic;
                    case "eu": return Properties.Resources.Language_Basque_Generic;
                    case "fi": return Properties.Resources.Language_Finnish_Generic;
                    case "fr": return Properties.Resources.Language_French_Generic;
                    // Western Frisian is recognised here only with its region suffix. The bare
                    // "fy" falls to the default in this table, while the Memsource table accepts
                    // "fy".
                    case "fy-nl": return Properties.Resources.Language_Frisian_Western;
                    case "ga": return Properties.Resources.Language_Irish_Generic;
                    case "gd": return Properties.Resources.Language_Gaelic_Scotland;
                    case "gl": return Properties.Resources.Language_Galician_Generic;
                    case "hr": return Properties.Resources.Language_Croatian_Generic;
                    case "hu": return Properties.Resources.Language_Hungarian_Generic;
                    case "hy": return Properties.Resources.Language_Armenian_Generic;
                    case "id": return Properties.Resources.Language_Indonesian_Generic;
                    case "is": return Properties.Resources.Language_Icelandic_Generic;
                    case "it": return Properties.Resources.Language_Italian_Generic;
                    case "ka": return Properties.Resources.Language_Georgian_Generic;
                    case "kk": return Properties.Resources.Language_Kazakh_Generic;
                    case "ky": return Properties.Resources.Language_Kyrgyz_Generic;
                    case "lb": return Properties.Resources.Language_Luxembourgish_Generic;
                    case "lt": return Properties.Resources.Language_Lithuanian_Generic;
                    case "lv": return Properties.Resources.Language_Latvian_Generic;
                    case "mk": return Properties.Resources.Language_Macedonian_Generic;
                    case "mt": return Properties.Resources.Language_Maltese_Generic;
                    // Norwegian is reached here only through "nb-no" and "nn-no". The bare "no",
                    // "nb" and "nn" match nothing in this table and return the fallback.
                    case "nb-no": return Properties.Resources.Language_Norwegian_Bokmal;
                    case "nl": return Properties.Resources.Language_Dutch_Generic;
                    case "nn-no": return Properties.Resources.Language_Norwegian_Nynorsk;
                    case "pl": return Properties.Resources.Language_Polish_Generic;
                    // Portuguese appears here only in its two regional forms. A bare "pt" falls to
                    // the default in this table, while the Memsource table maps "pt" to the
                    // generic Portuguese resource.
                    case "pt-br": return Properties.Resources.Language_Portuguese_Brazil;
                    case "pt-pt": return Properties.Resources.Language_Portuguese_Portugal;
                    case "ro": return Properties.Resources.Language_Romanian_Generic;
                    case "ru": return Properties.Resources.Language_Russian_Generic;
                    case "sk": return Properties.Resources.Language_Slovak_Generic;
                    case "sl": return Properties.Resources.Language_Slovenian_Generic;
                    case "sq": return Properties.Resources.Language_Albanian_Generic;
                    case "sr": return Properties.Resources.Language_Serbian_Generic;
                    // The four script-and-region Serbian labels end in "-ba" or "-cs". A string
                    // that differs only in the region part, such as "sr-latn-rs", matches none of
                    // them and returns the fallback rather than a Serbian name.
                    case "sr-cyrl-ba": return Properties.Resources.Language_Serbian_Cyrillic_BosniaHerzegovina;
                    case "sr-cyrl-cs": return Properties.Resources.Language_Serbian_Cyrillic_Serbia;
                    case "sr-latn-ba": return Properties.Resources.Language_Serbian_Latin_BosniaHerzegovina;
                    case "sr-latn-cs": return Properties.Resources.Language_Serbian_Latin_Serbia;
                    case "sv": return Properties.Resources.Language_Swedish_Generic;
                    case "tg": return Properties.Resources.Language_Tajik_Generic;
                    case "tk": return Properties.Resources.Language_Turkmen_Generic;
                    case "tl": return Properties.Resources.Language_Filipino_Generic;
                    case "tt": return Properties.Resources.Language_Tatar_Generic;
                    case "tr": return Properties.Resources.Language_Turkish_Generic;
                    case "uk": return Properties.Resources.Language_Ukrainian_Generic;
                    // Uzbek is recognised only with a script and a region. The bare "uz" is absent
                    // from this table and returns the fallback.
                    case "uz-cyrl-uz": return Properties.Resources.Language_Uzbek_Cyrillic;
                    case "uz-latn-uz": return Properties.Resources.Language_Uzbek_Latin;
                    case "vi": return Properties.Resources.Language_Vietnamese_Generic;
                    // Unknown application codes end here. The null-coalescing operator turns a
                    // null fallback into an empty string, so callers can pass null and still
                    // receive a usable string.
                    default: return fallbackLanguageName ?? string.Empty;
                }
            }
            else {
                // catTool is only consulted on this path, once the application flag is false.
                // Values other than MemoQ and Memsource skip both inner switches and reach the
                // final return at the end of the method.
                if(catTool == TermAppCatTool.MemoQ) {
                    // The MemoQ table expects a three-letter base, optionally followed by a hyphen
                    // and a two-letter region, as in "eng-gb" or "spa-mx". Two-letter codes such
                    // as "en" and underscore forms such as "en_gb" match nothing here and return
                    // the fallback.
                    switch(langCode) {
                        // The labels are grouped loosely by language family only for readability.
                        // A string switch compares the whole value exactly, so moving entries
                        // around changes no result.
                        case "rus": return Properties.Resources.Language_Russian_Generic;
                        case "ukr": return Properties.Resources.Language_Ukrainian_Generic;
                        case "cze": return Properties.Resources.Language_Czech_Generic;
                        case "pol": return Properties.Resources.Language_Polish_Generic;
                        case "bul": return Properties.Resources.Language_Bulgarian_Generic;
                        case "wel": return Properties.Resources.Language_Welsh_Generic;
                        case "est": return Properties.Resources.Language_Estonian_Generic;
                        case "hrv": return Properties.Resources.Language_Croatian_Generic;
                        case "kat": return Properties.Resources.Language_Georgian_Generic;
                        case "kaz": return Properties.Resources.Language_Kazakh_Generic;
                        case "lit": return Properties.Resources.Language_Lithuanian_Generic;
                        case "lav": return Properties.Resources.Language_Latvian_Generic;
                        case "rum": return Properties.Resources.Language_Romanian_Generic;
                        case "slo": return Properties.Resources.Language_Slovak_Generic;
                        case "slv": return Properties.Resources.Language_Slovenian_Generic;
                        case "alb": return Properties.Resources.Language_Albanian_Generic;
                        case "tur": return Properties.Resources.Language_Turkish_Generic;
                        // These bare three-letter labels map to the generic resource for each
                        // language. Their regional variants, where present, are listed further
                        // down as separate labels.
                        case "afr": return Properties.Resources.Language_Afrikaans_Generic;
                        case "hye": return Properties.Resources.Language_Armenian_Generic;
                        case "baq": return Properties.Resources.Language_Basque_Generic;
                        case "bel": return Properties.Resources.Language_Belarusian_Generic;
                        case "cat": return Properties.Resources.Language_Catalan_Generic;
                        case "dan": return Properties.Resources.Language_Danish_Generic;
                        case "eng": return Properties.Resources.Language_English_Generic;
                        case "fil": return Properties.Resources.Language_Filipino_Generic;
                        case "fin": return Properties.Resources.Language_Finnish_Generic;
                        case "glg": return Properties.Resources.Language_Galician_Generic;
                        case "ger": return Properties.Resources.Language_German_Generic;
                        case "gre": return Properties.Resources.Language_Greek_Generic;
                        case "hun": return Properties.Resources.Language_Hungarian_Generic;
                        case "ice": return Properties.Resources.Language_Icelandic_Generic;
                        case "ind": return Properties.Resources.Language_Indonesian_Generic;
                        case "gle": return Properties.Resources.Language_Irish_Generic;
                        case "ltz": return Properties.Resources.Language_Luxembourgish_Generic;
                        case "mac": return Properties.Resources.Language_Macedonian_Generic;
                        case "mlt": return Properties.Resources.Language_Maltese_Generic;
                        // Norwegian has three separate labels in this table. "nor" gives the
                        // generic name, while "nnb" and "nno", further down, give the Bokmal and
                        // Nynorsk names.
                        case "nor": return Properties.Resources.Language_Norwegian_Generic;
                        case "swe": return Properties.Resources.Language_Swedish_Generic;
                        case "vie": return Properties.Resources.Language_Vietnamese_Generic;
                        // A bare "spa" gives the generic Spanish name, and each "spa-xx" label
                        // gives a regional name. Nothing strips an unknown suffix back to its
                        // base: for example, "spa-gq" returns the fallback, not the generic
                        // Spanish name.
                        case "spa": return Properties.Resources.Language_Spanish_Generic;
                        // The regional Spanish labels below cover the Americas, Spain and the
                        // United States. Adding another region means adding another exact label,
                        // since no partial match is attempted.
                        case "spa-ar": return Properties.Resources.Language_Spanish_Argentina;
                        case "spa-bo": return Properties.Resources.Language_Spanish_Bolivia;
                        case "spa-cl": return Properties.Resources.Language_Spanish_Chile;
                        case "spa-co": return Properties.Resources.Language_Spanish_Colombia;
                        case "spa-cr": return Properties.Resources.Language_Spanish_CostaRica;
                        case "spa-do": return Properties.Resources.Language_Spanish_DominicanRepublic;
                        case "spa-ec": return Properties.Resources.Language_Spanish_Ecuador;
                        case "spa-sv": return Properties.Resources.Language_Spanish_ElSalvador;
                        case "spa-gt": return Properties.Resources.Language_Spanish_Guatemala;
                        case "spa-hn": return Properties.Resources.Language_Spanish_Honduras;
                        case "spa-mx": return Properties.Resources.Language_Spanish_Mexico;
                        case "spa-ni": return Properties.Resources.Language_Spanish_Nicaragua;
                        case "spa-pa": return Properties.Resources.Language_Spanish_Panama;
                        case "spa-py": return Properties.Resources.Language_Spanish_Paraguay;
                        case "spa-pe": return Properties.Resources.Language_Spanish_Peru;
                        case "spa-pr": return Properties.Resources.Language_Spanish_PuertoRico;
                        case "spa-es": return Properties.Resources.Language_Spanish_Spain;
                        case "spa-us": return Properties.Resources.Language_Spanish_UnitedStates;
                        case "spa-uy": return Properties.Resources.Language_Spanish_Uruguay;
                        case "spa-ve": return Properties.Resources.Language_Spanish_Venezuela;
                        // French follows the same pattern as Spanish: "fre" alone is generic, and
                        // each listed "fre-xx" label has its own resource. Unlisted suffixes
                        // return the fallback.
                        case "fre": return Properties.Resources.Language_French_Generic;
                        case "fre-be": return Properties.Resources.Language_French_Belgium;
                        case "fre-ca": return Properties.Resources.Language_French_Canada;
                        case "fre-fr": return Properties.Resources.Language_French_France;
                        case "fre-lu": return Properties.Resources.Language_French_Luxembourg;
                        case "fre-mc": return Properties.Resources.Language_French_Monaco;
                        case "fre-ch": return Properties.Resources.Language_French_Switzerland;
                        // Italian and Dutch each have a generic label plus two regional labels
                        // with the same hyphenated shape.
                        case "ita": return Properties.Resources.Language_Italian_Generic;
                        case "ita-it": return Properties.Resources.Language_Italian_Italy;
                        case "ita-ch": return Properties.Resources.Language_Italian_Switzerland;
                        case "dut": return Properties.Resources.Language_Dutch_Generic;
                        case "dut-be": return Properties.Resources.Language_Dutch_Belgium;
                        case "dut-nl": return Properties.Resources.Language_Dutch_Netherlands;
                        // Portuguese has a generic "por" label beside the Brazil and Portugal
                        // forms. In this table, the bare base therefore resolves to a name instead
                        // of the fallback.
                        case "por-br": return Properties.Resources.Language_Portuguese_Brazil;
                        case "por": return Properties.Resources.Language_Portuguese_Generic;
                        case "por-pt": return Properties.Resources.Language_Portuguese_Portugal;
                        // Script is not expressed with a suffix here. Azeri and Bosnian use a
                        // different three-letter label for each script, so "azf" and "aze" give
                        // the Cyrillic and Latin names respectively.
                        case "azf": return Properties.Resources.Language_Azeri_Cyrillic;
                        case "aze": return Properties.Resources.Language_Azeri_Latin;
                        case "boc": return Properties.Resources.Language_Bosnian_Cyrillic;
                        case "bos": return Properties.Resources.Language_Bosnian_Latin;
                        // English has a long regional list, each as "eng-" plus a two-letter
                        // region, and "eng" alone, listed earlier, gives the generic English name.
                        case "eng-au": return Properties.Resources.Language_English_Australia;
                        case "eng-bz": return Properties.Resources.Language_English_Belize;
                        case "eng-ca": return Properties.Resources.Language_English_Canada;
                        case "eng-cb": return Properties.Resources.Language_English_Caribbean;
                        case "eng-ie": return Properties.Resources.Language_English_Ireland;
                        case "eng-jm": return Properties.Resources.Language_English_Jamaica;
                        case "eng-nz": return Properties.Resources.Language_English_NewZealand;
                        case "eng-ph": return Properties.Resources.Language_English_Philippines;
                        case "eng-za": return Properties.Resources.Language_English_SouthAfrica;
                        case "eng-tt": return Properties.Resources.Language_English_TrinidadTobago;
                        case "eng-gb": return Properties.Resources.Language_English_UnitedKingdom;
                        case "eng-us": return Properties.Resources.Language_English_UnitedStates;
                        case "eng-zw": return Properties.Resources.Language_English_Zimbabwe;
                        // Frisian and Scottish Gaelic are matched only by their three-letter bases
                        // in this table, with no regional forms.
                        case "fry": return Properties.Resources.Language_Frisian_Western;
                        case "gla": return Properties.Resources.Language_Gaelic_Scotland;
                        // German regions use the same "ger-xx" pattern, and the bare "ger", listed
                        // earlier, yields the generic German name.
                        case "ger-at": return Properties.Resources.Language_German_Austria;
                        case "ger-de": return Properties.Resources.Language_German_Germany;
                        case "ger-li": return Properties.Resources.Language_German_Liechtenstein;
                        case "ger-lu": return Properties.Resources.Language_German_Luxembourg;
                        case "ger-ch": return Properties.Resources.Language_German_Switzerland;
                        case "kir": return Properties.Resources.Language_Kyrgyz_Cyrillic;
                        // Bokmal and Nynorsk have their own three-letter labels here, separate
                        // from the generic "nor" label above.
                        case "nnb": return Properties.Resources.Language_Norwegian_Bokmal;
                        case "nno": return Properties.Resources.Language_Norwegian_Nynorsk;
                        // Serbian script variants are likewise separate three-letter labels. This
                        // table has no generic Serbian label and no Serbian region form.
                        case "scc": return Properties.Resources.Language_Serbian_Cyrillic;
                        case "scr": return Properties.Resources.Language_Serbian_Latin;
                        case "swe-fi": return Properties.Resources.Language_Swedish_Finland;
                        case "swe-se": return Properties.Resources.Language_Swedish_Sweden;
                        case "tgk": return Properties.Resources.Language_Tajiki_Cyrillic;
                        case "tuk": return Properties.Resources.Language_Turkmen_Latin;
                        // Uzbek script variants use separate labels: "uzn" yields the Cyrillic
                        // resource and "uzb" yields the Latin one.
                        case "uzn": return Properties.Resources.Language_Uzbek_Cyrillic;
                        case "uzb": return Properties.Resources.Language_Uzbek_Latin;
                        case "tat": return Properties.Resources.Language_Tatar_Generic;
                        // Unmatched MemoQ codes end here with the fallback, or an empty string
                        // when the fallback is null, just like the application table's default.
                        default: return fallbackLanguageName ?? string.Empty;
                    }
                }
                else if(catTool == TermAppCatTool.Memsource) {
                    // The Memsource table expects a two-letter base, optionally followed by parts
                    // joined with underscores, and up to three parts, as in "sr_latn_ba".
                    // Hyphenated input such as "pt-br" matches nothing here and returns the
                    // fallback.
                    switch(langCode) {
                        // These bare two-letter labels give generic names, much like the
                        // application table. Some codes resolve to different resources here than
                        // there, so callers cannot treat the two tables as interchangeable.
                        case "ru": return Properties.Resources.Language_Russian_Generic;
                        case "uk": return Properties.Resources.Language_Ukrainian_Generic;
                        case "cs": return Properties.Resources.Language_Czech_Generic;
                        case "pl": return Properties.Resources.Language_Polish_Generic;
                        case "bg": return Properties.Resources.Language_Bulgarian_Generic;
                        case "cy": return Properties.Resources.Language_Welsh_Generic;
                        case "es": return Properties.Resources.Language_Spanish_Generic;
                        case "et": return Properties.Resources.Language_Estonian_Generic;
                        case "fr": return Properties.Resources.Language_French_Generic;
                        case "hr": return Properties.Resources.Language_Croatian_Generic;
                        case "it": return Properties.Resources.Language_Italian_Generic;
                        case "ka": return Properties.Resources.Language_Georgian_Generic;
                        case "kk": return Properties.Resources.Language_Kazakh_Generic;
                        case "lt": return Properties.Resources.Language_Lithuanian_Generic;
                        case "lv": return Properties.Resources.Language_Latvian_Generic;
                        case "nl": return Properties.Resources.Language_Dutch_Generic;
                        // Unlike the application table, this table accepts the bare "pt" and maps
                        // it to the generic Portuguese resource.
                        case "pt": return Properties.Resources.Language_Portuguese_Generic;
                        case "ro": return Properties.Resources.Language_Romanian_Generic;
                        case "sk": return Properties.Resources.Language_Slovak_Generic;
                        case "sl": return Properties.Resources.Language_Slovenian_Generic;
                        case "sq": return Properties.Resources.Language_Albanian_Generic;
                        case "tr": return Properties.Resources.Language_Turkish_Generic;
                        case "af": return Properties.Resources.Language_Afrikaans_Generic;
                        case "hy": return Properties.Resources.Language_Armenian_Generic;
                        case "eu": return Properties.Resources.Language_Basque_Generic;
                        case "be": return Properties.Resources.Language_Belarusian_Generic;
                        case "da": return Properties.Resources.Language_Danish_Generic;
                        case "en": return Properties.Resources.Language_English_Generic;
                        case "fil": return Properties.Resources.Language_Filipino_Generic;
                        case "fi": return Properties.Resources.Language_Finnish_Generic;
                        case "gl": return Properties.Resources.Language_Galician_Generic;
                        case "de": return Properties.Resources.Language_German_Generic;
                        case "el": return Properties.Resources.Language_Greek_Generic;
                        case "hu": return Properties.Resources.Language_Hungarian_Generic;
                        case "is": return Properties.Resources.Language_Icelandic_Generic;
                        case "id": return Properties.Resources.Language_Indonesian_Generic;
                        case "ga": return Properties.Resources.Language_Irish_Generic;
                        case "lb": return Properties.Resources.Language_Luxembourgish_Generic;
                        case "mk": return Properties.Resources.Language_Macedonian_Generic;
                        case "mt": return Properties.Resources.Language_Maltese_Generic;
                        // The bare "no" maps to the generic Norwegian resource. Bokmal, Nynorsk
                        // and the Norway forms are separate underscore labels further down.
                        case "no": return Properties.Resources.Language_Norwegian_Generic;
                        case "sr": return Properties.Resources.Language_Serbian_Generic;
                        case "sv": return Properties.Resources.Language_Swedish_Generic;
                        case "tg": return Properties.Resources.Language_Tajik_Generic;
                        case "tk": return Properties.Resources.Language_Turkmen_Generic;
                        case "vi": return Properties.Resources.Language_Vietnamese_Generic;
                        case "tt": return Properties.Resources.Language_Tatar_Generic;
                        // Regional forms follow. Since the input was lowercased, an incoming
                        // "cs_CZ" or "PL_PL" matches these lowercase labels.
                        case "cs_cz": return Properties.Resources.Language_Czech_CzechRepublic;
                        case "pl_pl": return Properties.Resources.Language_Polish_Poland;
                        // Russian has several regional labels; "ru_ru" gives the Russia name, and
                        // each other region has its own resource.
                        case "ru_ee": return Properties.Resources.Language_Russian_Estonia;
                        case "ru_il": return Properties.Resources.Language_Russian_Israel;
                        case "ru_lv": return Properties.Resources.Language_Russian_Latvia;
                        case "ru_md": return Properties.Resources.Language_Russian_Moldova;
                        case "ru_ru": return Properties.Resources.Language_Russian_Russia;
                        case "ru_ua": return Properties.Resources.Language_Russian_Ukraine;
                        case "uk_ua": return Properties.Resources.Language_Ukrainian_Ukraine;
                        case "bg_bg": return Properties.Resources.Language_Bulgarian_Bulgaria;
                        // The Spanish regional labels use underscores. Any region not listed, even
                        // with a valid "es" base, returns the fallback rather than the generic
                        // Spanish name.
                        case "es_ar": return Properties.Resources.Language_Spanish_Argentina;
                        case "es_bo": return Properties.Resources.Language_Spanish_Bolivia;
                        case "es_cl": return Properties.Resources.Language_Spanish_Chile;
                        case "es_co": return Properties.Resources.Language_Spanish_Colombia;
                        case "es_cr": return Properties.Resources.Language_Spanish_CostaRica;
                        case "es_do": return Properties.Resources.Language_Spanish_DominicanRepublic;
                        case "es_ec": return Properties.Resources.Language_Spanish_Ecuador;
                        case "es_es": return Properties.Resources.Language_Spanish_Spain;
                        case "es_gt": return Properties.Resources.Language_Spanish_Guatemala;
                        case "es_hn": return Properties.Resources.Language_Spanish_Honduras;
                        case "es_mx": return Properties.Resources.Language_Spanish_Mexico;
                        case "es_ni": return Properties.Resources.Language_Spanish_Nicaragua;
                        case "es_pa": return Properties.Resources.Language_Spanish_Panama;
                        case "es_pe": return Properties.Resources.Language_Spanish_Peru;
                        case "es_pr": return Properties.Resources.Language_Spanish_PuertoRico;
                        case "es_py": return Properties.Resources.Language_Spanish_Paraguay;
                        case "es_sv": return Properties.Resources.Language_Spanish_ElSalvador;
                        case "es_us": return Properties.Resources.Language_Spanish_UnitedStates;
                        case "es_uy": return Properties.Resources.Language_Spanish_Uruguay;
                        case "es_ve": return Properties.Resources.Language_Spanish_Venezuela;
                        case "et_ee": return Properties.Resources.Language_Estonian_Estonia;
                        case "fr_be": return Properties.Resources.Language_French_Belgium;
                        case "fr_ca": return Properties.Resources.Language_French_Canada;
                        case "fr_fr": return Properties.Resources.Language_French_France;
                        case "fr_ch": return Properties.Resources.Language_French_Switzerland;
                        case "fr_lu": return Properties.Resources.Language_French_Luxembourg;
                        case "fr_ma": return Properties.Resources.Language_French_Morocco;
                        case "fr_mc": return Properties.Resources.Language_French_Monaco;
                        case "hr_hr": return Properties.Resources.Language_Croatian_Croatia;
                        case "it_ch": return Properties.Resources.Language_Italian_Switzerland;
                        case "it_it": return Properties.Resources.Language_Italian_Italy;
                        case "lt_lt": return Properties.Resources.Language_Lithuanian_Lithuania;
                        case "lv_lv": return Properties.Resources.Language_Latvian_Latvia;
                        case "nl_be": return Properties.Resources.Language_Dutch_Belgium;
                        case "nl_nl": return Properties.Resources.Language_Dutch_Netherlands;
                        case "pt_br": return Properties.Resources.Language_Portuguese_Brazil;
                        case "pt_pt": return Properties.Resources.Language_Portuguese_Portugal;
                        case "ro_md": return Properties.Resources.Language_Romanian_Moldova;
                        case "ro_ro": return Properties.Resources.Language_Romanian_Romania;
                        case "sk_sk": return Properties.Resources.Language_Slovak_Slovakia;
                        case "sl_si": return Properties.Resources.Language_Slovenian_Slovenia;
                        case "sq_al": return Properties.Resources.Language_Albanian_Albania;
                        case "tr_tr": return Properties.Resources.Language_Turkish_Turkey;
                        // In this table "az" maps to the Azeri Latin resource, while the same "az"
                        // in the application table maps to Language_Azeri_Generic. The result for
                        // a code therefore depends on the flag and the tool as well as on the code
                        // itself.
                        case "az": return Properties.Resources.Language_Azeri_Latin;
                        case "be_by": return Properties.Resources.Language_Belarusian_Belarus;
                        case "bs": return Properties.Resources.Language_Bosnian_Generic;
                        case "bs_ba": return Properties.Resources.Language_Bosnian_BosniaHerzegovina;
                        case "ca_es": return Properties.Resources.Language_Catalan_Spain;
                        // Here "ca_es" gives Language_Catalan_Spain and the bare "ca" gives
                        // Language_Catalan_Spain_Valencia. In the application table, "ca" maps to
                        // Language_Catalan_Generic instead.
                        case "ca": return Properties.Resources.Language_Catalan_Spain_Valencia;
                        case "da_dk": return Properties.Resources.Language_Danish_Denmark;
                        // English regions are the longest group in this table. Each is "en_" plus
                        // a two-letter region and has its own resource.
                        case "en_au": return Properties.Resources.Language_English_Australia;
                        case "en_bz": return Properties.Resources.Language_English_Belize;
                        case "en_ca": return Properties.Resources.Language_English_Canada;
                        case "en_hk": return Properties.Resources.Language_English_HongKong;
                        case "en_in": return Properties.Resources.Language_English_India;
                        case "en_id": return Properties.Resources.Language_English_Indonesia;
                        case "en_ie": return Properties.Resources.Language_English_Ireland;
                        case "en_jm": return Properties.Resources.Language_English_Jamaica;
                        case "en_lb": return Properties.Resources.Language_English_Lebanon;
                        case "en_my": return Properties.Resources.Language_English_Malaysia;
                        case "en_mt": return Properties.Resources.Language_English_Malta;
                        case "en_nz": return Properties.Resources.Language_English_NewZealand;
                        case "en_ph": return Properties.Resources.Language_English_Philippines;
                        case "en_sa": return Properties.Resources.Language_English_SaudiArabia;
                        case "en_sg": return Properties.Resources.Language_English_Singapore;
                        case "en_za": return Properties.Resources.Language_English_SouthAfrica;
                        case "en_tt": return Properties.Resources.Language_English_TrinidadTobago;
                        case "en_gb": return Properties.Resources.Language_English_UnitedKingdom;
                        case "en_us": return Properties.Resources.Language_English_UnitedStates;
                        case "en_zw": return Properties.Resources.Language_English_Zimbabwe;
                        case "fi_fi": return Properties.Resources.Language_Finnish_Finland;
                        // Scottish Gaelic has both a bare label and a "gd_gb" label, and they
                        // resolve to different resources.
                        case "gd": return Properties.Resources.Language_Gaelic_Scotland;
                        case "gd_gb": return Properties.Resources.Language_Gaelic_UnitedKingdom;
                        case "gl_es": return Properties.Resources.Language_Galician_Spain;
                        case "de_at": return Properties.Resources.Language_German_Austria;
                        case "de_be": return Properties.Resources.Language_German_Belgium;
                        case "de_de": return Properties.Resources.Language_German_Germany;
                        case "de_li": return Properties.Resources.Language_German_Liechtenstein;
                        case "de_lu": return Properties.Resources.Language_German_Luxembourg;
                        case "de_ch": return Properties.Resources.Language_German_Switzerland;
                        case "el_cy": return Properties.Resources.Language_Greek_Cyprus;
                        case "el_gr": return Properties.Resources.Language_Greek_Greece;
                        case "hu_hu": return Properties.Resources.Language_Hungarian_Hungary;
                        case "is_is": return Properties.Resources.Language_Icelandic_Iceland;
                        case "id_id": return Properties.Resources.Language_Indonesian_Indonesia;
                        case "ga_ie": return Properties.Resources.Language_Irish_Ireland;
                        case "kz": return Properties.Resources.Language_Kyrgyz_Generic;
                        case "mk_mk": return Properties.Resources.Language_Macedonian_Macedonia;
                        case "mt_mt": return Properties.Resources.Language_Maltese_Malta;
                        // Norwegian here has four underscore forms, including the three-part
                        // "no_no_ny", which maps to a Nynorsk-specific Norway resource separate
                        // from "nn_no".
                        case "nb_no": return Properties.Resources.Language_Norwegian_Bokmal;
                        case "no_no": return Properties.Resources.Language_Norwegian_Norway;
                        case "no_no_ny": return Properties.Resources.Language_Norwegian_Norway_Nynorsk;
                        case "nn_no": return Properties.Resources.Language_Norwegian_Nynorsk;
                        // Serbian is accepted bare (listed earlier), with a region only, with a
                        // script only, or with a script and a region. Each combination is a
                        // separate exact label with its own resource.
                        case "sr_ba": return Properties.Resources.Language_Serbian_BosniaHerzegovina;
                        case "sr_cyrl": return Properties.Resources.Language_Serbian_Cyrillic;
                        case "sr_cyrl_ba": return Properties.Resources.Language_Serbian_Cyrillic_BosniaHerzegovina;
                        case "sr_cyrl_me": return Properties.Resources.Language_Serbian_Cyrillic_Montenegro;
                        case "sr_cyrl_rs": return Properties.Resources.Language_Serbian_Cyrillic_Serbia;
                        case "sr_latn": return Properties.Resources.Language_Serbian_Latin;
                        case "sr_latn_ba": return Properties.Resources.Language_Serbian_Latin_BosniaHerzegovina;
                        case "sr_latn_me": return Properties.Resources.Language_Serbian_Latin_Montenegro;
                        case "sr_latn_rs": return Properties.Resources.Language_Serbian_Latin_Serbia;
                        case "sr_me": return Properties.Resources.Language_Serbian_Montenegro;
                        case "sr_cs": return Properties.Resources.Language_Serbian_SerbiaMontenegro;
                        case "sr_rs": return Properties.Resources.Language_Serbian_Serbia;
                        case "sv_fi": return Properties.Resources.Language_Swedish_Finland;
                        case "sv_se": return Properties.Resources.Language_Swedish_Sweden;
                        // The bare "uz" maps to the Uzbek Latin resource in this table.
                        case "uz": return Properties.Resources.Language_Uzbek_Latin;
                        case "vi_vn": return Properties.Resources.Language_Vietnamese_Vietnam;
                        case "fy": return Properties.Resources.Language_Frisian_Western;
                        // Unmatched Memsource codes end here, and a null fallback again becomes an
                        // empty string.
                        default: return fallbackLanguageName ?? string.Empty;
                    }
                }
            }

            // Reached only when isAppLanguageCode is false and catTool is neither MemoQ nor
            // Memsource, because every switch above returns from its default. Any other
            // TermAppCatTool value, including an out-of-range cast integer, therefore gets the
            // fallback or an empty string.
            return fallbackLanguageName ?? string.Empty;
        }
    }
}

/*
 * Static lookups that turn scanner data into display text and image names, plus parsers for server
 * registration and warranty data. There are two kinds of input. An integer device-type constant
 * from SktScannerConstants is read by the GetInitial* methods through switch statements; per their
 * doc comment, these serve when the SDK gives no text description. A product description string is
 * read by the GetFinal* methods and GetShortScannerName through ordered substring tests, where the
 * first match wins. Every lookup returns a fixed default when nothing matches instead of throwing.
 * The description-based lookups other than GetQueriedFriendlyName do throw on a null description.
 * CaptureVersion is the only state held.
 */
using companion_xamarin.Models;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;

namespace companion_xamarin.Helpers
{
    /// <summary>
    /// All members are static, so callers use the lookups without an instance; the only shared
    /// value is CaptureVersion.
    /// </summary>
    public static class ScannerProperties
    {
        #region Public fields

        /// <summary>
        /// Writable from any caller; it reads "n/a" until some other code assigns a version string.
        /// </summary>
        public static string CaptureVersion = "n/a";

        #endregion

        #region Public methods

        /// <summary>
        /// Gets the final warranty status.
        /// </summary>
        /// <returns>The final warranty status.</returns>
        /// <param name="warrantyDate">Warranty date.</param>
        public static string GetFinalWarrantyStatus(DateTime warrantyDate) {
            string warrantyStatus;

            // Compares calendar dates only, so the time of day is ignored. A warranty ending today
            // still gets the expires_on wording, and one that ended yesterday gets expired_on.
            // DateTime.Now is local time, so the wording switches at local midnight.
            if (warrantyDate.Date < DateTime.Now.Date)
                warrantyStatus = Resources.AppResources.expired_on.Trim() + " " + DateHelper.GetFormattedDate(warrantyDate);
            else
                warrantyStatus = Resources.AppResources.expires_on.Trim() + " " + DateHelper.GetFormattedDate(warrantyDate);

            return warrantyStatus;
        }

        /// <summary>
        /// Builds a DeviceDetail from the server JSON. The root must hold IsRegistered, a Warranty
        /// object with Description and EndDate, and a Product object with MacAddress, Description
        /// and SerialNumber. A missing string field becomes null. A missing IsRegistered, EndDate,
        /// Warranty or Product makes a cast or an index throw, and malformed JSON makes
        /// JObject.Parse throw. Nothing is caught here, so every such exception reaches the caller.
        /// </summary>
        public static DeviceDetail ParseJsonToDeviceDetail(string jsonStr)
        {
            // jsonStr is parsed afresh for each block; each parse reads the same text, so the
            // order of the blocks does not change the result.
            DeviceDetail deviceDetail = new DeviceDetail
            {
                IsRegistered = (bool)JObject.Parse(jsonStr)["IsRegistered"]
            };

            // Warranty block
            JObject warrantyTag = (JObject)JObject.Parse(jsonStr)["Warranty"];
            // Json.NET's explicit string conversion yields null for an absent key rather than
            // throwing, so these fields may be null.
            deviceDetail.WarrantyDescription = (string)warrantyTag["Description"];
            // EndDate must convert to DateTime, for example an ISO 8601 date. A null or non-date
            // value throws.
            deviceDetail.WarrantyEndDate = (DateTime)warrantyTag["EndDate"];

            // Product block
            JObject productTag = (JObject)JObject.Parse(jsonStr)["Product"];
            deviceDetail.MacAddress = (string)productTag["MacAddress"];
            deviceDetail.Description = (string)productTag["Description"];
            deviceDetail.SerialNumber = (string)productTag["SerialNumber"];

            return deviceDetail;
        }

        /// <summary>
        /// This code applies to devices that have a string as a response to a product query - prior gens which omit string responses revert to
        /// this function too 
        /// </summary>
        /// <returns>The final scanner model name.</returns>
        /// <param name="Description">Description.</param>
        public static string GetFinalScannerModelName(string Description)
        {
            // Tests run top to bottom and the first match wins. Each model token carries a leading
            // space and a trailing comma, so " D700," matches only a model field ending in a comma
            // and not " D7000,". The CHS tokens begin at "CHS" instead. Example: a description
            // containing " S850," fails every earlier test and returns scanner_name_long_5. No
            // match, including an empty description, returns the empty string.
            string modelName = String.Empty;

            // Description must not be null; Contains would throw.
            if (Description.Contains(" D700,"))
            {
                // Resource suffix numbers do not follow the order of the tests. For example, "
                // D700," uses suffix 13 here, in scanner_desc_13 and in scanner_name_short_13.
                modelName = Resources.AppResources.scanner_name_long_13;
            }
            else if (Description.Contains(" D730,"))
            {
                modelName = Resources.AppResources.scanner_name_long_2;
            }
            else if (Description.Contains(" D740,"))
            {
                modelName = Resources.AppResources.scanner_name_long_15;
            }
            else if (Description.Contains(" D750,"))
            {
                modelName = Resources.AppResources.scanner_name_long_1;
            }
            else if (Description.Contains(" D760,"))
            {
                modelName = Resources.AppResources.scanner_name_long_24;
            }
            else if (Description.Contains(" S700,"))
            {
                modelName = Resources.AppResources.scanner_name_long_16;
            }
            else if (Description.Contains(" S730,"))
            {
                modelName = Resources.AppResources.scanner_name_long_17;
            }
            else if (Description.Contains(" S740,"))
            {
                modelName = Resources.AppResources.scanner_name_long_18;
            }
            else if (Description.Contains(" S760,"))
            {
                modelName = Resources.AppResources.scanner_name_long_22;
            }
            else if (Description.Contains(" D860,"))
            {
                modelName = Resources.AppResources.scanner_name_long_23;
            }
            else if (Description.Contains(" S800,"))
            {
                modelName = Resources.AppResources.scanner_name_long_3;
            }
            else if (Description.Contains(" S840,"))
            {
                modelName = Resources.AppResources.scanner_name_long_19;
            }
            else if (Description.Contains(" S850,"))
            {
                modelName = Resources.AppResources.scanner_name_long_5;
            }
            else if (Description.Contains(" S860,"))
            {
                modelName = Resources.AppResources.scanner_name_long_20;
            }
            else if (Description.Contains("CHS 7Ci,"))
            {
                modelName = Resources.AppResources.scanner_name_long_7;
            }
            else if (Description.Contains("CHS 7Mi,"))
            {
                modelName = Resources.AppResources.scanner_name_long_8;
            }
            else if (Description.Contains("CHS 7Qi,"))
            {
                modelName = Resources.AppResources.scanner_name_long_9;
            }
            else if (Description.Contains("CHS 7Di,"))
            {
                modelName = Resources.AppResources.scanner_name_long_10;
            }
            else if (Description.Contains("CHS 7Pi,"))
            {
                modelName = Resources.AppResources.scanner_name_long_11;
            }
            else if (Description.Contains("CHS 7Xi,"))
            {
                modelName = Resources.AppResources.scanner_name_long_12;
            }
            else if (Description.Contains(" D600,"))
            {
                // " D600," is tested last, so a description containing both a CHS token and "
                // D600," gets the CHS name.
                modelName = Resources.AppResources.scanner_name_long_25;
            }

            return modelName;
        }

        /// <summary>
        /// Same ordered substring matching as GetFinalScannerModelName, returning a scanner_desc_*
        /// resource or the empty string. Several tokens share one description: " D750,", " S760,",
        /// " D860," and " S840," all give scanner_desc_1, and " S850," and " S860," both give
        /// scanner_desc_5.
        /// </summary>
        public static string GetFinalScannerDescription(string Description)
        {
            // method returns a blank description when a match is not found.

            string finalDescription = String.Empty;

            // " S760," is tested before " D760," here, unlike the model-name lookup. This has no
            // effect on results, because no token is a substring of another.
            if (Description.Contains(" D700,"))
            {
                finalDescription = Resources.AppResources.scanner_desc_13;
            }
            else if (Description.Contains(" D730,"))
            {
                finalDescription = Resources.AppResources.scanner_desc_2;
            }
            else if (Description.Contains(" D740,"))
            {
                finalDescription = Resources.AppResources.scanner_desc_15;
            }
            else if (Description.Contains(" D750,"))
            {
                finalDescription = Resources.AppResources.scanner_desc_1;
            }
            else if (Description.Contains(" S700,"))
            {
                finalDescription = Resources.AppResources.scanner_desc_16;
            }
            else if (Description.Contains(" S730,"))
            {
                finalDescription = Resources.AppResources.scanner_desc_17;
            }
            else if (Description.Contains(" S740,"))
            {
                finalDescription = Resources.AppResources.scanner_desc_18;
            }
            else if (Description.Contains(" S760,"))
            {
                finalDescription = Resources.AppResources.scanner_desc_1;
            }
            else if (Description.Contains(" D760,"))
            {
                finalDescription = Resources.AppResources.scanner_desc_24;
            }
            else if (Description.Contains(" D860,"))
            {
                finalDescription = Resources.AppResources.scanner_desc_1;
            }
            else if (Description.Contains(" S800,"))
            {
                finalDescription = Resources.AppResources.scanner_desc_3;
            }
            else if (Description.Contains(" S840,"))
            {
                finalDescription = Resources.AppResources.scanner_desc_1;
            }
            else if (Description.Contains(" S850,"))
            {
                finalDescription = Resources.AppResources.scanner_desc_5;
            }
            else if (Description.Contains(" S860,"))
            {
                finalDescription = Resources.AppResources.scanner_desc_5;
            }
            else if (Description.Contains("CHS 7Ci,"))
            {
                finalDescription = Resources.AppResources.scanner_desc_7;
            }
            else if (Description.Contains("CHS 7Mi,"))
            {
                finalDescription = Resources.AppResources.scanner_desc_8;
            }
            else if (Description.Contains("CHS 7Qi,"))
            {
                finalDescription = Resources.AppResources.scanner_desc_9;
            }
            else if (Description.Contains("CHS 7Di,"))
            {
                finalDescription = Resources.AppResources.scanner_desc_10;
            }
            else if (Description.Contains("CHS 7Pi,"))
            {
                finalDescription = Resources.AppResources.scanner_desc_11;
            }
            else if (Description.Contains("CHS 7Xi,"))
            {
                finalDescription = Resources.AppResources.scanner_desc_12;
            }
            else if (Description.Contains(" D600,"))
            {
                finalDescription = Resources.AppResources.scanner_desc_25;
            }

            return finalDescription;
        }

        /// <summary>
        /// Maps a device-type constant to a capability description resource. It starts from
        /// scanner_name_unknown, which is kept for any constant without a case below.
        /// </summary>
        public static string GetInitialScannerDescription(int SDKScannerConstant)
        {
            string description = Resources.AppResources.scanner_name_unknown;

            switch (SDKScannerConstant)
            {
                // The generic CHS constant gets its own description, while 7X and 7Xi share
                // scanner_desc_2DI.
                case (int)SktScannerConstants.DEVICE_TYPE_GENERIC_7:
                    description = Resources.AppResources.scanner_desc_generic_chs_7;
                    break;
                case (int)SktScannerConstants.DEVICE_TYPE_7X:
                    description = Resources.AppResources.scanner_desc_2DI;
                    break;
                case (int)SktScannerConstants.DEVICE_TYPE_7Xi:
                    description = Resources.AppResources.scanner_desc_2DI;
                    break;
                // Stacked case labels share one assignment, so S800 and S840 both give
                // scanner_desc_1DI.
                case (int)SktScannerConstants.DEVICE_TYPE_S800:
                case (int)SktScannerConstants.DEVICE_TYPE_S840:
                    description = Resources.AppResources.scanner_desc_1DI;
                    break;
                case (int)SktScannerConstants.DEVICE_TYPE_S850:
                case (int)SktScannerConstants.DEVICE_TYPE_S860:
                    description = Resources.AppResources.scanner_desc_2DI;
                    break;
                // Across families, D700 and S700 give the 1DI text, D730 and S730 the 1DL text,
                // and D790 alone the 2DL text.
                case (int)SktScannerConstants.DEVICE_TYPE_D700:
                    description = Resources.AppResources.scanner_desc_1DI;
                    break;
                case (int)SktScannerConstants.DEVICE_TYPE_D730:
                    description = Resources.AppResources.scanner_desc_1DL;
                    break;
                case (int)SktScannerConstants.DEVICE_TYPE_D750:
                case (int)SktScannerConstants.DEVICE_TYPE_D760:
                    description = Resources.AppResources.scanner_desc_2DI;
                    break;
                case (int)SktScannerConstants.DEVICE_TYPE_D790:
                    description = Resources.AppResources.scanner_desc_2DL;
                    break;
                case (int)SktScannerConstants.DEVICE_TYPE_S700:
                    description = Resources.AppResources.scanner_desc_1DI;
                    break;
                case (int)SktScannerConstants.DEVICE_TYPE_S730:
                    description = Resources.AppResources.scanner_desc_1DL;
                    break;
                case (int)SktScannerConstants.DEVICE_TYPE_S740:
                // S740, S750 and S760 fall through to the same 2DI assignment.
                case (int)SktScannerConstants.DEVICE_TYPE_S750:
                case (int)SktScannerConstants.DEVICE_TYPE_S760:
                    description = Resources.AppResources.scanner_desc_2DI;
                    break;
            }

            return description;
        }

        /// <summary>
        /// Returns initial scanner model name from constants
        /// provided by the initial version of the Capture SDK - 
        /// these constants do not provide a text description.
        ///
        /// </summary>
        /// <returns>The initial scanner model name.</returns>
        /// <param name="SDKScannerConstant">SDK scanner constant.</param>
        public static string GetInitialScannerModelName(int SDKScannerConstant)
        {
            // Names here are fixed English literals, not localized resources, so they show the
            // same text in every language. The default and the NONE case both give "Unknown
            // device", so callers cannot tell an unlisted constant from the none value.
            string modelName = "Unknown device";

            // Covers every constant that GetInitialScannerDescription covers, plus DEVICE_TYPE_9,
            // DEVICE_TYPE_D740, the soft scanner and the unknown Bluetooth class. Case order does
            // not matter in a switch.
            switch (SDKScannerConstant)
            {
                case (int)SktScannerConstants.SKTSCAN_DEVICE_TYPE_NONE:
                    // sentinel value, totally invalid
                    modelName = "Unknown device";
                    break;
                case (int)SktScannerConstants.DEVICE_TYPE_GENERIC_7:
                    // chs family
                    modelName = "CHS 7";
                    break;
                case (int)SktScannerConstants.DEVICE_TYPE_7X:
                    modelName = "CHS 7X";
                    break;
                case (int)SktScannerConstants.DEVICE_TYPE_7Xi:
                    modelName = "CHS 7Xi";
                    break;
                case (int)SktScannerConstants.DEVICE_TYPE_S800:
                    // socket scan family
                    modelName = "SocketScan S800";
                    break;
                case (int)SktScannerConstants.DEVICE_TYPE_S850:
                    modelName = "SocketScan S850";
                    break;
                case (int)SktScannerConstants.DEVICE_TYPE_S840:
                    modelName = "SocketScan S840";
                    break;
                case (int)SktScannerConstants.DEVICE_TYPE_9:
                    modelName = "CRS 9";
                    break;
                case (int)SktScannerConstants.DEVICE_TYPE_D700:
                    // durascan family
                    modelName = "DuraScan D700";
                    break;
                case (int)SktScannerConstants.DEVICE_TYPE_D730:
                    modelName = "DuraScan D730";
                    break;
                case (int)SktScannerConstants.DEVICE_TYPE_D740:
                    modelName = "DuraScan D740";
                    break;
                case (int)SktScannerConstants.DEVICE_TYPE_D750:
                    modelName = "DuraScan D750";
                    break;
                case (int)SktScannerConstants.DEVICE_TYPE_D760:
                    modelName = "DuraScan D760";
                    break;
                case (int)SktScannerConstants.DEVICE_TYPE_D790:
                    modelName = "DuraScan D790";
                    break;
                case (int)SktScannerConstants.DEVICE_TYPE_S700:
                    // stixx family
                    modelName = "SocketScan S700";
                    break;
                case (int)SktScannerConstants.DEVICE_TYPE_S730:
                    modelName = "SocketScan S730";
                    break;
                case (int)SktScannerConstants.DEVICE_TYPE_S740:
                    modelName = "SocketScan S740";
                    break;
                case (int)SktScannerConstants.DEVICE_TYPE_S760:
                    modelName = "SocketScan S760";
                    break;
                case (int)SktScannerConstants.DEVICE_TYPE_S750:
                    modelName = "SocketScan S750";
                    break;
                case (int)SktScannerConstants.DEVICE_TYPE_S860:
                    modelName = "SocketScan S860";
                    break;
                case (int)SktScannerConstants.DEVICE_TYPE_GENERIC_7_SCANNER:
                    // soft scanner
                    modelName = "Soft Scanner";
                    break;
                case (int)SktScannerConstants.DEVICE_TYPE_UNKNOWN_BT_CLASS:
                    // Unknown maybe bluetooth device
                    modelName = "Unknown Bluetooth device";
                    break;
            }

            return modelName;
        }

        public static string GetShortScannerName(string description)
        {
            // Uses the same ordered tests as the long-name lookup and returns a
            // scanner_name_short_* resource, or the empty string when nothing matches. Example: a
            // description containing "CHS 7Qi," returns scanner_name_short_9. The description must
            // not be null.
            string scannerNameShort = String.Empty;

            if (description.Contains(" D700,"))
            {
                scannerNameShort = Resources.AppResources.scanner_name_short_13;
            }
            else if (description.Contains(" D730,"))
            {
                scannerNameShort = Resources.AppResources.scanner_name_short_2;
            }
            else if (description.Contains(" D740,"))
            {
                scannerNameShort = Resources.AppResources.scanner_name_short_15;
            }
            else if (description.Contains(" D750,"))
            {
                scannerNameShort = Resources.AppResources.scanner_name_short_1;
            }
            else if (description.Contains(" D760,"))
            {
                scannerNameShort = Resources.AppResources.scanner_name_short_24;
            }
            else if (description.Contains(" S700,"))
            {
                scannerNameShort = Resources.AppResources.scanner_name_short_16;
            }
            else if (description.Contains(" S730,"))
            {
                scannerNameShort = Resources.AppResources.scanner_name_short_17;
            }
            else if (description.Contains(" S740,"))
            {
                scannerNameShort = Resources.AppResources.scanner_name_short_18;
            }
            else if (description.Contains(" S760,"))
            {
                scannerNameShort = Resources.AppResources.scanner_name_short_22;
            }
            else if (description.Contains(" S800,"))
            {
                scannerNameShort = Resources.AppResources.scanner_name_short_3;
            }
            else if (description.Contains(" S840,"))
            {
                scannerNameShort = Resources.AppResources.scanner_name_short_19;
            }
            else if (description.Contains(" S850,"))
            {
                scannerNameShort = Resources.AppResources.scanner_name_short_5;
            }
            else if (description.Contains(" S860,"))
            {
                scannerNameShort = Resources.AppResources.scanner_name_short_20;
            }
            else if (description.Contains("CHS 7Ci,"))
            {
                scannerNameShort = Resources.AppResources.scanner_name_short_7;
            }
            else if (description.Contains("CHS 7Mi,"))
            {
                scannerNameShort = Resources.AppResources.scanner_name_short_8;
            }
            else if (description.Contains("CHS 7Qi,"))
            {
                scannerNameShort = Resources.AppResources.scanner_name_short_9;
            }
            else if (description.Contains("CHS 7Di,"))
            {
                scannerNameShort = Resources.AppResources.scanner_name_short_10;
            }
            else if (description.Contains("CHS 7Pi,"))
            {
                scannerNameShort = Resources.AppResources.scanner_name_short_11;
            }
            else if (description.Contains("CHS 7Xi,"))
            {
                scannerNameShort = Resources.AppResources.scanner_name_short_12;
            }
            else if (description.Contains("D860,"))
            {
                scannerNameShort = Resources.AppResources.scanner_name_short_23;
            }
            else if (description.Contains("D600,"))
            {
                scannerNameShort = Resources.AppResources.scanner_name_short_25;
            }
            return scannerNameShort;
        }

        public static string GetInitialScannerResourceId(int SDKScannerConstant)
        {
            // Chooses an image file by constant. NONE gives no_scanner_round.png, and any constant
            // without a case returns the empty string.
            string resourceId = "";

            switch (SDKScannerConstant)
            {
                case (int)SktScannerConstants.SKTSCAN_DEVICE_TYPE_NONE:
                    resourceId = "no_scanner_round.png";
                    break;
                // chs family
                case (int)SktScannerConstants.DEVICE_TYPE_GENERIC_7:
                case (int)SktScannerConstants.DEVICE_TYPE_7X:
                case (int)SktScannerConstants.DEVICE_TYPE_7Xi:
                    resourceId = "chs_gray.png";
                    break;
                case (int)SktScannerConstants.DEVICE_TYPE_S800:
                case (int)SktScannerConstants.DEVICE_TYPE_S850:
                case (int)SktScannerConstants.DEVICE_TYPE_S840:
                case (int)SktScannerConstants.DEVICE_TYPE_S860:
                    resourceId = "s800_series.png";
                    break;
                // D700, D730, D750, D760 and D790 get durascan_gray.png, and S700 through S760 get
                // ss_white.png, with no colour variants because a constant carries no colour.
                case (int)SktScannerConstants.DEVICE_TYPE_D700:
                case (int)SktScannerConstants.DEVICE_TYPE_D730:
                case (int)SktScannerConstants.DEVICE_TYPE_D750:
                case (int)SktScannerConstants.DEVICE_TYPE_D760:
                case (int)SktScannerConstants.DEVICE_TYPE_D790:
                    resourceId = "durascan_gray.png";
                    break;
                case (int)SktScannerConstants.DEVICE_TYPE_S700:
                case (int)SktScannerConstants.DEVICE_TYPE_S730:
                case (int)SktScannerConstants.DEVICE_TYPE_S740:
                case (int)SktScannerConstants.DEVICE_TYPE_S750:
                case (int)SktScannerConstants.DEVICE_TYPE_S760:
                    resourceId = "ss_white.png";
                    break;
            }
            return resourceId;
        }

        /// <summary>
        /// Picks an image in two stages. A brand word first picks the branch: "DuraScan", then
        /// "SocketScan", and otherwise the CHS colour set. A colour phrase then picks the file.
        /// Only the first brand that matches runs its colour checks.
        /// </summary>
        public static string GetFinalScannerResourceId(string description) 
        {

            // 21/01/2020 - added resources for all colour variants

            string resourceId = "";

            // Brand tests are case-sensitive substring checks, and the description must not be
            // null.
            if(description.Contains("DuraScan"))
            {
                // Gray is the DuraScan default, kept when no test below matches.
                resourceId = "durascan_gray.png";

                // " D860," is tested before any colour, so a D860 always gets s800_series.png
                // whatever colour follows. The colour phrases carry a leading ", "; for example,
                // "DuraScan" with ", Safety Green" gives durascan_green.png.
                if (description.Contains(" D860,"))
                {
                    resourceId = "s800_series.png";
                }
                else if (description.Contains(", Construction Orange"))
                {
                    resourceId = "durascan_orange.png";
                }
                else if (description.Contains(", Safety Green"))
                {
                    resourceId = "durascan_green.png";
                }
                else if (description.Contains(", Red"))
                {
                    resourceId = "durascan_red.png";
                }
                else if (description.Contains(", White"))
                {
                    resourceId = "durascan_white.png";
                }
                else if (description.Contains(", Black"))
                {
                    resourceId = "durascan_black.png";
                }
            }
            else if(description.Contains("SocketScan"))
            {
                // " S8" has no trailing comma, so any SocketScan description containing " S8" gets
                // s800_series.png regardless of colour. There is no default in this branch, so a
                // SocketScan description with no listed colour returns the empty string.
                if (description.Contains(" S8"))
                {
                    resourceId = "s800_series.png";
                }
                else if (description.Contains(", Black"))
                {
                    resourceId = "ss_black.png";
                }
                else if (description.Contains(", Red"))
                {
                    resourceId = "ss_red.png";
                }
                else if (description.Contains(", Yellow"))
                {
                    resourceId = "ss_yellow.png";
                }
                else if (description.Contains(", White"))
                {
                    resourceId = "ss_white.png";
                }
                else if (description.Contains(", Green"))
                {
                    resourceId = "ss_green.png";
                }
                else if (description.Contains(", Blue"))
                {
                    resourceId = "ss_blue.png";
                }
            }
            else if(description.Contains(", Gray"))
            {
                // Reached only when neither brand word appears; such descriptions are matched on
                // colour alone. For example, ", Blue" gives chs_blue.png, and no listed colour
                // leaves the empty string.
                resourceId = "chs_gray.png";
            }
            else if (description.Contains(", Red"))
            {
                resourceId = "chs_red.png";
            }
            else if (description.Contains(", Yellow"))
            {
                resourceId = "chs_yellow.png";
            }
            else if (description.Contains(", White"))
            {
                resourceId = "chs_white.png";
            }
            else if (description.Contains(", Green"))
            {
                resourceId = "chs_green.png";
            }
            else if (description.Contains(", Blue"))
            {
                resourceId = "chs_blue.png";
            }

            return resourceId;
        }

        /// <summary>
        /// Builds "Socket &lt;code&gt; [&lt;last six of BdAddr&gt;]" from the description's first
        /// comma-separated field. A null or empty input, or a BdAddr whose length is not 12,
        /// returns a fixed marker string instead. Example: a first field ending in "S740" with
        /// BdAddr "AABBCC112233" gives "Socket S740 [112233]".
        /// </summary>
        public static string GetQueriedFriendlyName(string description, string BdAddr)
        {
            if (String.IsNullOrEmpty(description))
                return "NO DESCRIPTION";
            if (String.IsNullOrEmpty(BdAddr))
                return "NO BDADDR";
            // Only the length is checked, not the characters. Substring(6, 6) below relies on this
            // length to take characters 6 to 11, the last six.
            if(BdAddr.Length != 12) {
                return "INVALID BDADDR";
            }

            // Split always returns at least one element, so parsedArray[0] exists; a description
            // with no comma uses the whole string.
            string[] parsedArray = description.Split(',');
            string productCode = parsedArray[0];
            // Takes the last four characters of the first field, which must be at least four
            // characters long; a shorter field makes Substring throw.
            productCode = productCode.Substring(productCode.Length - 4, 4);

            return "Socket " + productCode + " [" + BdAddr.Substring(6, 6) + "]";
        }

        #endregion

    }
}

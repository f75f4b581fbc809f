/*
 * Turns a status code reported by the fiscal device into a ConnectionStatus that carries the code,
 * a connection state, a localized message and the fixed tag "LpfrStatus". The input is normalized
 * first. Blank text gives null, a JSON string literal is unwrapped, and text with no run of four
 * digits gives null. Whatever remains must equal one of the listed codes exactly, or GetStatus
 * throws NotSupportedException. Callers therefore have three outcomes to handle: a status, null,
 * or an exception.
 */
using Velvetro.Selmero.POS.Enums;
using Velvetro.Selmero.POS.Services;
using Newtonsoft.Json;
using System;
using System.Text.RegularExpressions;

namespace Velvetro.Selmero.POS.Data.Pfr;

/// <summary>
/// Holds no state; every call builds a fresh ConnectionStatus, so a caller that changes a returned
/// object does not affect what later calls return for the same code.
/// </summary>
public static class StatusErrorCode
{
    /// <summary>
    /// Translates PFR ERROR status code to ConnectionStatus object
    /// </summary>
    /// <exception cref="NotSupportedException"></exception>
    public static ConnectionStatus GetStatus(string code, ILocalizationService localizationService)
    {
        // Null, empty or whitespace-only input returns null before any parsing, so blank input
        // never reaches the switch and never throws.
        if (string.IsNullOrWhiteSpace(code)) return null;

        // A code that arrives still JSON-encoded, such as the six characters "0100" including both
        // quotes, is unwrapped here; unquoted text skips this step.
        if (code.StartsWith("\""))
        {
            // Deserializing the literal strips the quotes and unescapes it, so the quoted form
            // gives 0100. Text that starts with a quote but is not a valid JSON string makes
            // JsonConvert throw at this point.
            code = JsonConvert.DeserializeObject<string>(code);
        }

        // Checked again because unwrapping can yield blank text; a quoted empty string becomes
        // empty and returns null here.
        if (string.IsNullOrWhiteSpace(code)) return null;

        // The pattern is unanchored: it matches any text containing four consecutive digits, so
        // both "0100" and "x12345" pass it.
        Regex fourDigitCode = new Regex(@"\d{4}");
        // Text without four digits in a row, such as "OK" or "123", returns null instead of
        // throwing. Text that passes still has to match a case below exactly, so "x12345" reaches
        // the default arm and throws.
        if (!fourDigitCode.IsMatch(code)) return null;

        // Matches the whole string exactly. 0000 and 0100 map to CONNECTED_OK; 0210, 1500 and 2100
        // map to CONNECTING; every other listed code maps to CONNECTED_ERR. The message key is
        // always "LPFR_ERROR_" followed by the code, so a new code needs both a case here and a
        // matching localization key. localizationService is called only after a case matches, so a
        // null service fails only for listed codes. Unlisted codes throw NotSupportedException.
        return code switch
        {
            "0000" => new ConnectionStatus
            {
                Code = code,
                State = PredefinedConnectionState.CONNECTED_OK,
                Message = localizationService.GetLocalizedText("LPFR_ERROR_0000"),
                Tag = "LpfrStatus",
            },
            "0100" => new ConnectionStatus
            {
                Code = code,
                State = PredefinedConnectionState.CONNECTED_OK,
                Message = localizationService.GetLocalizedText("LPFR_ERROR_0100"),
                Tag = "LpfrStatus",
            },
            "0210" => new ConnectionStatus
            {
                Code = code,
                State = PredefinedConnectionState.CONNECTING,
                Message = localizationService.GetLocalizedText("LPFR_ERROR_0210"),
                Tag = "LpfrStatus",
            },
            "0220" => new ConnectionStatus
            {
                Code = code,
                State = PredefinedConnectionState.CONNECTED_ERR,
                Message = localizationService.GetLocalizedText("LPFR_ERROR_0220"),
                Tag = "LpfrStatus",
            },
            "1100" => new ConnectionStatus
            {
                Code = code,
                State = PredefinedConnectionState.CONNECTED_ERR,
                Message = localizationService.GetLocalizedText("LPFR_ERROR_1100"),
                Tag = "LpfrStatus",
            },
            "1300" => new ConnectionStatus
            {
                Code = code,
                State = PredefinedConnectionState.CONNECTED_ERR,
                Message = localizationService.GetLocalizedText("LPFR_ERROR_1300"),
                Tag = "LpfrStatus",
            },
            "1400" => new ConnectionStatus
            {
                Code = code,
                State = PredefinedConnectionState.CONNECTED_ERR,
                Message = localizationService.GetLocalizedText("LPFR_ERROR_1400"),
                Tag = "LpfrStatus",
            },
            "1500" => new ConnectionStatus
            {
                Code = code,
                State = PredefinedConnectionState.CONNECTING,
                Message = localizationService.GetLocalizedText("LPFR_ERROR_1500"),
                Tag = "LpfrStatus",
            },
            "1999" => new ConnectionStatus
            {
                Code = code,
                State = PredefinedConnectionState.CONNECTED_ERR,
                Message = localizationService.GetLocalizedText("LPFR_ERROR_1999"),
                Tag = "LpfrStatus",
            },
            "2100" => new ConnectionStatus
            {
                Code = code,
                State = PredefinedConnectionState.CONNECTING,
                Message = localizationService.GetLocalizedText("LPFR_ERROR_2100"),
                Tag = "LpfrStatus",
            },
            "2110" => new ConnectionStatus
            {
                Code = code,
                State = PredefinedConnectionState.CONNECTED_ERR,
                Message = localizationService.GetLocalizedText("LPFR_ERROR_2110"),
                Tag = "LpfrStatus",
            },
            "2210" => new ConnectionStatus
            {
                Code = code,
                State = PredefinedConnectionState.CONNECTED_ERR,
                Message = localizationService.GetLocalizedText("LPFR_ERROR_2210"),
                Tag = "LpfrStatus",
            },
            "2220" => new ConnectionStatus
            {
                Code = code,
                State = PredefinedConnectionState.CONNECTED_ERR,
                Message = localizationService.GetLocalizedText("LPFR_ERROR_2220"),
                Tag = "LpfrStatus",
            },
            "2230" => new ConnectionStatus
            {
                Code = code,
                State = PredefinedConnectionState.CONNECTED_ERR,
                Message = localizationService.GetLocalizedText("LPFR_ERROR_2230"),
                Tag = "LpfrStatus",
            },
            "2310" => new ConnectionStatus
            {
                Code = code,
                State = PredefinedConnectionState.CONNECTED_ERR,
                Message = localizationService.GetLocalizedText("LPFR_ERROR_2310"),
                Tag = "LpfrStatus",
            },
            "2400" => new ConnectionStatus
            {
                Code = code,
                State = PredefinedConnectionState.CONNECTED_ERR,
                Message = localizationService.GetLocalizedText("LPFR_ERROR_2400"),
                Tag = "LpfrStatus",
            },
            "2800" => new ConnectionStatus
            {
                Code = code,
                State = PredefinedConnectionState.CONNECTED_ERR,
                Message = localizationService.GetLocalizedText("LPFR_ERROR_2800"),
                Tag = "LpfrStatus",
            },
            "2801" => new ConnectionStatus
            {
                Code = code,
                State = PredefinedConnectionState.CONNECTED_ERR,
                Message = localizationService.GetLocalizedText("LPFR_ERROR_2801"),
                Tag = "LpfrStatus",
            },
            "2802" => new ConnectionStatus
            {
                Code = code,
                State = PredefinedConnectionState.CONNECTED_ERR,
                Message = localizationService.GetLocalizedText("LPFR_ERROR_2802"),
                Tag = "LpfrStatus",
            },
            "2803" => new ConnectionStatus
            {
                Code = code,
                State = PredefinedConnectionState.CONNECTED_ERR,
                Message = localizationService.GetLocalizedText("LPFR_ERROR_2803"),
                Tag = "LpfrStatus",
            },
            "2804" => new ConnectionStatus
            {
                Code = code,
                State = PredefinedConnectionState.CONNECTED_ERR,
                Message = localizationService.GetLocalizedText("LPFR_ERROR_2804"),
                Tag = "LpfrStatus",
            },
            "2805" => new ConnectionStatus
            {
                Code = code,
                State = PredefinedConnectionState.CONNECTED_ERR,
                Message = localizationService.GetLocalizedText("LPFR_ERROR_2805"),
                Tag = "LpfrStatus",
            },
            "2806" => new ConnectionStatus
            {
                Code = code,
                State = PredefinedConnectionState.CONNECTED_ERR,
                Message = localizationService.GetLocalizedText("LPFR_ERROR_2806"),
                Tag = "LpfrStatus",
            },
            "2807" => new ConnectionStatus
            {
                Code = code,
                State = PredefinedConnectionState.CONNECTED_ERR,
                Message = localizationService.GetLocalizedText("LPFR_ERROR_2807"),
                Tag = "LpfrStatus",
            },
            "2808" => new ConnectionStatus
            {
                Code = code,
                State = PredefinedConnectionState.CONNECTED_ERR,
                Message = localizationService.GetLocalizedText("LPFR_ERROR_2808"),
                Tag = "LpfrStatus",
            },
            _ => throw new NotSupportedException("Unsupported code" + code),
        };
    }
}

/*
 * Declares the translation client contract and the enums it uses. The contract fetches supported
 * formats and language pairs with their profiles, exposes CanTranslate and the current
 * TranslationOptions, and offers translation of one text or an array, either as plain strings or
 * as full TranslationResponse objects, plus a feedback call. The feedback enums start at 1, and
 * their EnumMember values set their JSON spelling.
 */
using System.Runtime.Serialization;
using System.Threading;
using System.Threading.Tasks;
using FENRAVO.Common;
using FENRAVO.Common.APIService;
using FENRAVO.TranslationAPI.Data;

namespace FENRAVO.TranslationAPI
{
    /// <summary>
    /// <para>Which <see cref="Data.Profile"/> will be used for listing?</para>
    /// </summary>
    public enum ProfilesSort
    {
        None,

        /// <summary>
        /// <see cref="Profile.Id"/> will be used for ordering
        /// </summary>
        ById,

        /// <summary>
        /// <para><see cref="Profile.Private"/> will be used for ordering.</para>
        /// <para>Then <see cref="Profile.Id"/></para>
        /// </summary>
        ByPrivacyThenById,

    }

    /// <summary>
    /// NotEvaluated is 0, so a default value of this enum means not yet evaluated.
    /// </summary>
    public enum TranslationOptionsStatus
    {
        NotEvaluated = 0,
        Valid,
        Invalid,
    }

    public interface ITranslationAPI
    {
        Task<TranslationFormatCapability[]> GetSupportedFormatsAsync(CancellationToken ct);
        Task<LanguagePairWithProfiles[]> GetPropertiesAsync(CancellationToken ct, ProfilesSort sortProfiles);
        bool CanTranslate { get; }
        TranslationOptions TranslationOptions { get; }
        /// <summary>
        /// Nullable, so a missing limit stays distinct from any number of kilobytes.
        /// </summary>
        int? RequestMaxRawBodyLengthInKB { get; }


        Task<string> TranslateAsync(
            string source,
            CancellationToken token,
            string format = null);

        Task<string[]> TranslateAsync(string[] sources,
            CancellationToken token,
            string format = null);

        Task<TranslationResponse> TranslateExAsync(
            string source,
            CancellationToken token,
            string format = null);

        /// <summary>
        /// Unlike TranslateAsync, these return whole responses, which keep the detected language
        /// and domains alongside the output.
        /// </summary>
        Task<TranslationResponse[]> TranslateExAsync(
            string[] sources,
            CancellationToken token,
            string format = null);

        Task<string> SendFeedbackAsync(TranslationFeedback feedback, CancellationToken token = default(CancellationToken));
    }

    [DataContract]
    public enum ProblemSeverity
    {
        /// <summary>
        /// Values start at 1, so default(ProblemSeverity), which is 0, matches no named member.
        /// </summary>
        [EnumMember(Value = "trivial")]
        Trivial = 1,
        [EnumMember(Value = "minor")]
        Minor,
        [EnumMember(Value = "normal")]
        Normal,
        [EnumMember(Value = "major")]
        Major,
        [EnumMember(Value = "critical")]
        Critical,
        [EnumMember(Value = "blocker")]
        Blocker,
    }

    [DataContract]
    public enum TranslationRating
    {
        [EnumMember(Value = "incomprehensible")]
        [EnumDescription("Incomprehensible")]
        Incomprehensible = 1,
        [EnumMember(Value = "disfluent")]
        Disfluent,
        /// <summary>
        /// The JSON value uses a hyphen that the member name cannot contain.
        /// </summary>
        [EnumMember(Value = "non-native")]
        [EnumDescription("Non-native")]
        NonNative,
        [EnumMember(Value = "good")]
        Good,
        [EnumMember(Value = "flawless")]
        Flawless,
    }
}

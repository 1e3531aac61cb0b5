/*
 * Wraps a translation REST server's endpoints in async methods that each run through TaskEx.Run
 * with the caller's cancellation token, build a request with the base-class helpers, and read the
 * JSON reply. GetPropertiesAsync is the main entry. It fetches the API version, the supported
 * language pairs and, optionally, the profile list at the same time. It then copies profile names
 * and deactivation flags onto the pairs, drops unwanted profiles, sorts them and adds "auto"
 * source pairs. The server version also decides CanTranslateFileAsync once, when settings left it
 * unset. The explicit interface members forward to the public overloads using the
 * TranslationOptions property.
 */
using FENRAVO.Common.APIService;
using FENRAVO.SerilogAbstraction;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using FENRAVO.Common.JSON.Net;
using FENRAVO.TranslationAPI.Data;
using FENRAVO.Common;

namespace FENRAVO.TranslationAPI
{
	public class TranslationAPIService : APIServiceBase, ITranslationAPI
	{
		/// <summary>
		/// Null means undecided. The constructor copies it from the settings, and
		/// GetPropertiesAsync fills it only while it is still null.
		/// </summary>
		public bool? CanTranslateFileAsync { get; set; }
		/// <summary>
		/// Threshold compared by semver precedence. A server reporting "0.9.5" yields false and
		/// "1.2.0" yields true.
		/// </summary>
		private static readonly Semver.SemVersion sMinimalVersionForTranslateFileAsync = new Semver.SemVersion(1, 0, 0);

		/// <summary>
		/// Set only when the apiVersion reply parses as a semantic version; otherwise it keeps its
		/// earlier value.
		/// </summary>
		public string ServerVersion { get; private set; }

		public TranslationOptions TranslationOptions { get; set; }

		/// <summary>
		/// True once options are assigned and their status is anything other than Invalid.
		/// </summary>
		public bool CanTranslate => TranslationOptions != null && TranslationOptions.Status != TranslationOptionsStatus.Invalid;

		public int? RequestMaxRawBodyLengthInKB { get; }

		public TranslationAPIService(ServerSettings serverSettings)
			: base(serverSettings)
		{
			CanTranslateFileAsync = serverSettings.CanTranslateFileAsync;
			RequestMaxRawBodyLengthInKB = serverSettings.RequestMaxRawBodyLengthInKB;
		}

		/// <summary>
		/// Yields "****" whenever a key is set and null otherwise, so log lines show whether a key
		/// exists without its value.
		/// </summary>
		private string LoggableKey => mKey != null ? "****" : null;

		/// <summary>
		/// Adds one pair with source "auto" and no profiles for each distinct target already in the
		/// list. For example, en→fr, de→fr and en→es add auto→fr and auto→es.
		/// </summary>
		static private void InjectSourceAuto(List<LanguagePairWithProfiles> supportedLanguages)
		{
			var auto = supportedLanguages.GetSourcesByTarget().Keys.ToArray()
				.Select(target => new LanguagePairWithProfiles() { Source = "auto", Target = target });

			supportedLanguages.AddRange(auto);
		}

		/// <summary>
		/// Static, so one predicate applies to every instance. Profiles it returns true for are
		/// removed in GetPropertiesAsync, and null turns this filter off.
		/// </summary>
		public static Predicate<Profile> InvalidProfilePredicate { get; set; }

		/// <summary>
		/// Any failure is logged and turned into a null result, so GetPropertiesAsync still
		/// finishes without profile updates.
		/// </summary>
		public async Task<ProfileResponse[]> GetProfilesAsync(CancellationToken ct)
		{
			return await TaskEx.Run<ProfileResponse[]>(async () =>
			{
				Logger.Debug("Calling TranslationAPIService.GetProfilesAsync(ServerbaseAdress = {@mServerbaseAdress}, Key = {@mKey})", this.mServerbaseAdress, LoggableKey);
				try
				{
					var response = await PropertiesClient.GetAsync(GetRequestUri("translation/profile"), ct).ConfigureAwait(false);
					ProfilesResponse profiles = await ReadAsValidJSONWarningErrorAsync<ProfilesResponse>(response).ConfigureAwait(false);

					Logger.Debug($"REST translation/profile on {this.mServerbaseAdress}/{LoggableKey} return \"{JSON.ToJSON(profiles?.Profiles)}\"");

					return profiles?.Profiles;
				}
				catch (Exception ex)
				{
					Logger.Error(ex, $"REST translation/profile on {this.mServerbaseAdress}/{LoggableKey} return Error");
					return null;
				}
			}, ct);
		}

		/// <summary>
		/// For each profile attached to a pair, looks for the fetched entry with the same source,
		/// target and id, then copies its Name and Deactivated. The first match ends the search,
		/// and null lists or entries are skipped. For example, pair en→fr holding id "7" takes the
		/// name and flag from {en, fr, "7"}, while {en, de, "7"} is ignored.
		/// </summary>
		static private void UpdateProfiles(List<LanguagePairWithProfiles> plWithProfiles, ProfileResponse[] profiles)
		{
			if (plWithProfiles != null && profiles != null)
			{
				foreach (var plWithProfile in plWithProfiles)
				{
					if (plWithProfile.Profiles != null)
					{
						foreach (var profileToUpdate in plWithProfile.Profiles)
						{
							if (profileToUpdate != null)
							{
								foreach (var profile in profiles)
								{
									if (profile != null)
									{
										if (profile.Source == plWithProfile.Source && profile.Target == plWithProfile.Target)
										{
											if (profile.Id == profileToUpdate.Id)
											{
												profileToUpdate.Name = profile.Name;
												profileToUpdate.Deactivated = profile.Deactivated;
												break;
											}
										}
									}
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Rebuilds a pair's Profiles array without the entries the predicate flags. The array is
		/// replaced only when at least one entry was removed. A header is logged once per call,
		/// then one line per affected pair.
		/// </summary>
		private void FilterProfiles(List<LanguagePairWithProfiles> plWithProfiles, Predicate<Profile> invalidProfilePredicate)
		{
			if (plWithProfiles != null && invalidProfilePredicate != null)
			{
				bool isFirstCall = true;
				foreach (var plWithProfile in plWithProfiles)
				{
					if (plWithProfile?.Profiles != null)
					{
						List<Profile> profilesRemoved = null;
						// Presized to the original length, since at most every profile is kept.
						var validProfilesArray = new List<Profile>(plWithProfile.Profiles.Length);
						foreach (var profile in plWithProfile.Profiles)
						{
							if (invalidProfilePredicate(profile))
							{
								if (profilesRemoved == null)
									profilesRemoved = new List<Profile>();
								profilesRemoved.Add(profile);
							}
							else
							{
								validProfilesArray.Add(profile);
							}
						}
						if (profilesRemoved?.Count > 0)
						{
							if (isFirstCall)
							{
								Logger.Debug($"Removed profile during GetPropertiesAsync (count:{profilesRemoved?.Count} server:{this.mServerbaseAdress} key:{LoggableKey}");
								isFirstCall = false;

							}
							Logger.Debug($"\tsrc:{plWithProfile.Source} tgt:{plWithProfile.Target} profileIds:[{string.Join(", ", profilesRemoved.Select(profile => profile.Id))}]");
							plWithProfile.Profiles = validProfilesArray.ToArray();
						}
					}
				}
			}
		}

		/// <summary>
		/// Ids are parsed as integers, so "10" sorts after "9" instead of before it. If an id does
		/// not parse, the exception is caught and logged, that pair keeps its current order, and
		/// the remaining pairs are still sorted.
		/// </summary>
		private void TryToSortProfilesById(List<LanguagePairWithProfiles> plWithProfiles, ProfilesSort sort = ProfilesSort.None)
		{
			if (plWithProfiles != null && sort != ProfilesSort.None)
			{
				foreach (var pairWithProfile in plWithProfiles)
				{
					if (pairWithProfile?.Profiles != null)
					{
						try
						{
							if (sort == ProfilesSort.ById)
							{
								pairWithProfile.Profiles = pairWithProfile.Profiles.OrderBy((profile) => int.Parse(profile.Id)).ToArray();
							}
							else if (sort == ProfilesSort.ByPrivacyThenById)
							{
								// Orders by the Private value first, then by numeric id within
								// each group.
								pairWithProfile.Profiles = pairWithProfile.Profiles.OrderBy((profile) => profile.Private).ThenBy((profile) => int.Parse(profile.Id)).ToArray();

							}
						}
						catch (Exception)
						{
							Logger.Debug("Cannot sort profile array for ( Source = {@Source}, Target = {@Target} )", pairWithProfile.Source, pairWithProfile.Target);
						}
					}
				}
			}
		}

		/// <summary>
		/// Source and target filters are appended as extra query parameters only when non-empty.
		/// Unlike the profile request, failures here are not caught and surface when
		/// GetPropertiesAsync reads the result.
		/// </summary>
		private async Task<List<LanguagePairWithProfiles>> GetSupportedLanguagesAsync(CancellationToken ct, string srcLang = null, string tgtLang = null)
		{
			return await TaskEx.Run<List<LanguagePairWithProfiles>>(async () =>
			{
				Logger.Debug("Calling TranslationAPIService.SupportedLanguagesAsync( srcLang = {@srcLang}, tgtLang = {@tgtLang} )", srcLang, tgtLang);
				var response = await PropertiesClient.GetAsync(GetRequestUri("translation/supportedLanguages", null)
					+ (!string.IsNullOrEmpty(srcLang) ? ("&source=" + srcLang) : "")
					+ (!string.IsNullOrEmpty(tgtLang) ? ("&target=" + tgtLang) : ""), ct);
				SupportedLanguagesResponse supportedLanguages = await ReadAsValidJSONWarningErrorAsync<SupportedLanguagesResponse>(response);

				Logger.Debug($"REST translation/supportedLanguages on {this.mServerbaseAdress}/{LoggableKey} for srcLang:{srcLang}, tgtLang:{tgtLang} return \"{JSON.ToJSON(supportedLanguages?.LanguagePairs)}\"");
				return supportedLanguages?.LanguagePairs;
			}, ct);
		}

		/// <summary>
		/// Only a success status is parsed. A non-success status or a null response is logged as an
		/// error and returns null.
		/// </summary>
		public async Task<string> GetAPIVersion(CancellationToken ct)
		{
			return await TaskEx.Run<string>(async () =>
			{
				var httpResponse = await PropertiesClient.GetAsync(GetRequestUri("translation/apiVersion"), ct);

				if (httpResponse != null)
				{
					if (httpResponse.IsSuccessStatusCode)
					{
						var apiVersionResponse = await ReadAsValidJSONWarningErrorAsync<APIVersionResponse>(httpResponse);
						Logger.Debug($"REST translation/apiVersion on {this.mServerbaseAdress}/{LoggableKey} return \"{apiVersionResponse?.Version}\"");
						return apiVersionResponse?.Version;
					}
					else
					{
						Logger.Error($"REST translation/apiVersion on {this.mServerbaseAdress}/{LoggableKey} Error: \"{httpResponse.StatusCode}/{httpResponse.ReasonPhrase}\"");
						return null;
					}
				}
				else
				{
					Logger.Error($"REST translation/apiVersion on {this.mServerbaseAdress}/{LoggableKey} Error: no response");
					return null;
				}
			}, ct);
		}

		/// <summary>
		/// Starts the version, language and optional profile requests together, so the total wait
		/// is roughly that of the slowest one. The steps after the wait depend on order. Profile
		/// updates come first so the deactivation flags they copy are present before the
		/// deactivated filter runs. Sorting follows filtering. Auto pairs are added last.
		/// </summary>
		public async Task<LanguagePairWithProfiles[]> GetPropertiesAsync(CancellationToken ct, ProfilesSort sortProfiles, bool injectSourceAuto = true, bool updateProfiles = true, string srcLang = null, string tgtLang = null)
		{
			return await TaskEx.Run<LanguagePairWithProfiles[]>(async () =>
			{
				var tasksList = new List<Task>();

				Task<string> getAPIVersion = this.GetAPIVersion(ct);
				tasksList.Add(getAPIVersion);

				Task<List<LanguagePairWithProfiles>> getSupportedLanguages = this.GetSupportedLanguagesAsync(ct, srcLang, tgtLang);
				tasksList.Add(getSupportedLanguages);

				Task<ProfileResponse[]> getProfiles = null;
				if (updateProfiles)
				{
					getProfiles = this.GetProfilesAsync(ct);
					tasksList.Add(getProfiles);
				}
				// All started tasks are awaited before any Result is read below, so those reads do
				// not block on unfinished work.
				await tasksList.WhenAllNoThrow(ct).ConfigureAwait(false);

				try
				{
					var apiVersionString = getAPIVersion.Result;
					if (!string.IsNullOrWhiteSpace(apiVersionString)
						&& Semver.SemVersion.TryParse(apiVersionString, out Semver.SemVersion version))
					{
						ServerVersion = apiVersionString;

						Logger.Debug("Calling TranslationAPIService.UpdateProfileAsync(ServerbaseAdress = {@mServerbaseAdress}, Key = {@mKey})", this.mServerbaseAdress, LoggableKey);
						if (!this.CanTranslateFileAsync.HasValue)
						{
							// Left alone when the settings already fixed it.
							this.CanTranslateFileAsync = version.ComparePrecedenceTo(sMinimalVersionForTranslateFileAsync) >= 0;
						}
					}
				}
				finally
				{
					if (!this.CanTranslateFileAsync.HasValue)
					{
						this.CanTranslateFileAsync = false;
					}
				}


				var languagePairsWithProfiles = getSupportedLanguages.Result;
				if (updateProfiles)
				{
					// getProfiles is only assigned when updateProfiles is true, which this branch
					// repeats.
					var profiles = getProfiles.Result;
					UpdateProfiles(languagePairsWithProfiles, profiles);
				}

				this.FilterProfiles(languagePairsWithProfiles, InvalidProfilePredicate);
				// Removes profiles marked deactivated. A null Deactivated counts as active.
				this.FilterProfiles(languagePairsWithProfiles, (profile) => profile.Deactivated.HasValue && profile.Deactivated.Value);
				this.TryToSortProfilesById(languagePairsWithProfiles, sortProfiles);
				if (injectSourceAuto)
					TranslationAPIService.InjectSourceAuto(languagePairsWithProfiles);

				return languagePairsWithProfiles?.ToArray();
			}, ct);
		}

		/// <summary>
		/// Uses the optional reader variant of JSON parsing. The request is disposed by the using
		/// block and the response in the finally block.
		/// </summary>
		public async Task<TranslationFormatCapability[]> GetSupportedFormatsAsync(CancellationToken ct)
		{
			return await TaskEx.Run<TranslationFormatCapability[]>(async () =>
			{
				using (HttpRequestMessage request = this.CreateRequestMessage("translation/supportedFormats"))
				{
					HttpResponseMessage httpResponse = await PropertiesClient.SendAsync(request, ct).ConfigureAwait(false);
					try
					{
						var supportedFormats = await OptionnalReadAsValidJSONWarningErrorAsync<SupportedFileFormatsResponse>(httpResponse).ConfigureAwait(false);

						return supportedFormats?.FileFormats;
					}
					finally
					{
						httpResponse?.Dispose();
					}
				}
			}, ct);
		}

		/// <summary>
		/// Delegates to the array overload and returns null unless exactly one detection comes
		/// back.
		/// </summary>
		public async Task<string> LanguageDetectAsync(string text, CancellationToken ct, string format = null)
		{
			return await TaskEx.Run<string>(async () =>
			{
				var resultList = await LanguageDetectAsync(new[] { text }, ct, format).ConfigureAwait(false);
				if (resultList != null && resultList.Length == 1)
					return resultList[0];
				else
					return null;
			}, ct);
		}

		/// <summary>
		/// Posts every text in one request and returns the detected languages in output order, or
		/// null when the reply has no outputs.
		/// </summary>
		public async Task<string[]> LanguageDetectAsync(string[] texts, CancellationToken ct, string format = null)
		{
			return await TaskEx.Run<string[]>(async () =>
			{
				var request = this.CreateJSONRequestMessage<TranslationRequest>("detect/language", HttpMethod.Post, new TranslationRequest { Inputs = texts, Format = format });
				var httpResponse = await Client.SendAsync(request, ct).ConfigureAwait(false);
				var langResponse = await ReadAsValidJSONWarningErrorAsync<LanguageDetectResponse>(httpResponse).ConfigureAwait(false);

				if (langResponse.Outputs != null && langResponse.Outputs.Length > 0)
				{
					return langResponse.Outputs.Select(detection => detection.DetectedLanguage).ToArray();
				}
				return null;
			}, ct);
		}

		/// <summary>
		/// When source and target are equal, the text is returned unchanged and no request is sent.
		/// </summary>
		public async Task<string> TranslateAsync(TranslationOptions translationOptions, string source, CancellationToken token, string format = null)
		{

			if (translationOptions == null) throw new ArgumentNullException(nameof(translationOptions));

			if (translationOptions.SourceEqualTarget())
				return source;

			string[] resultList = await TranslateAsync(translationOptions, new[] { source }, token, format);
			if (resultList != null && resultList.Length == 1)
				return resultList[0];
			else
				return null;
		}

		/// <summary>
		/// Returns the input array itself when source equals target. A null source language is sent
		/// as "auto".
		/// </summary>
		public async Task<string[]> TranslateAsync(TranslationOptions translationOptions, string[] sources, CancellationToken token, string format = null)
		{
			if (translationOptions == null) throw new ArgumentNullException(nameof(translationOptions));

			if (translationOptions.SourceEqualTarget())
				return sources;

			return await TaskEx.Run<string[]>(async () =>
			{
				var request = this.CreateJSONRequestMessage<TranslationRequest>("translate", HttpMethod.Post, new TranslationRequest
				{
					Source = translationOptions.SourceLanguage ?? "auto"
					,
					Target = translationOptions.TargetLanguage
					,
					ProfileId = translationOptions.ProfileId
					,
					Inputs = sources
					,
					Format = format
				});
				HttpResponseMessage httpResponse = await Client.SendAsync(request, token).ConfigureAwait(false);
				var response = await ReadAsValidJSONWarningErrorAsync<Data.TranslationResponse>(httpResponse).ConfigureAwait(false);
				if (response.Outputs != null && response.Outputs.Length > 0)
				{
					// Only a single-output reply with an error raises TranslationAPIException.
					// With several outputs, per-item errors are not checked and the Output values
					// are returned as they are.
					if (response.Outputs.Length == 1 && !string.IsNullOrEmpty(response.Outputs[0].Error))
					{
						throw new TranslationAPIException($"Only one translation with error:\"{response.Outputs[0].Error}\"");
					}
					return response.Outputs.Select((translatedText) => translatedText.Output).ToArray();
				}
				return null;
			}, token);
		}

		/// <summary>
		/// Unlike TranslateAsync, there is no source-equals-target shortcut, so a request is always
		/// sent.
		/// </summary>
		public async Task<TranslationResponse> TranslateExAsync(TranslationOptions translationOptions, string source, CancellationToken token, string format = null)
		{
			if (translationOptions == null) throw new ArgumentNullException(nameof(translationOptions));

			TranslationResponse[] resultArray = await TranslateExAsync(translationOptions, new[] { source }, token, format);
			if (resultArray != null && resultArray.Length == 1)
				return resultArray[0];
			else
				return null;
		}

		public async Task<TranslationResponse[]> TranslateExAsync(TranslationOptions translationOptions, string[] sources, CancellationToken token, string format = null)
		{
			if (translationOptions == null) throw new ArgumentNullException(nameof(translationOptions));

			return await TaskEx.Run<TranslationResponse[]>(async () =>
			{
				var request = this.CreateJSONRequestMessage<TranslationRequest>("translate", HttpMethod.Post, new TranslationRequest
				{
					Source = translationOptions.SourceLanguage ?? "auto",
					Target = translationOptions.TargetLanguage,
					ProfileId = translationOptions.ProfileId,
					Inputs = sources,
					Format = format
				});
				HttpResponseMessage httpResponse = await Client.SendAsync(request, token).ConfigureAwait(false);
				var response = await ReadAsValidJSONWarningErrorAsync<Data.TranslationResponse>(httpResponse).ConfigureAwait(false);
				if (response.Outputs != null && response.Outputs.Length > 0)
				{
					if (response.Outputs.Length == 1 && !string.IsNullOrEmpty(response.Outputs[0].Error))
					{
						throw new TranslationAPIException($"Only one translation with error:\"{response.Outputs[0].Error}\"");
					}
					// Copies the output text, detected language and confidence into new result
					// objects, one per server output and in the same order.
					return response.Outputs.Select(r => new TranslationResponse
					{
						Output = r.Output,
						DetectedLanguage = r.DetectedLanguage,
						DetectedLanguageConfidence = r.DetectedLanguageConfidence
					}).ToArray();
				}
				return null;
			}, token);
		}

		/// <summary>
		/// Uses the defaults: auto pairs injected, profiles updated, and no language filters.
		/// </summary>
		Task<LanguagePairWithProfiles[]> ITranslationAPI.GetPropertiesAsync(CancellationToken ct, ProfilesSort sortProfiles) => GetPropertiesAsync(ct, sortProfiles);

		/// <summary>
		/// These overloads use the TranslationOptions property, so calling them before it is set
		/// throws ArgumentNullException.
		/// </summary>
		Task<string> ITranslationAPI.TranslateAsync(string source, CancellationToken token, string format) => TranslateAsync(TranslationOptions, source, token, format);

		Task<string[]> ITranslationAPI.TranslateAsync(string[] sources, CancellationToken token, string format) => TranslateAsync(TranslationOptions, sources, token, format);

		Task<TranslationResponse> ITranslationAPI.TranslateExAsync(string source, CancellationToken token, string format) => TranslateExAsync(TranslationOptions, source, token, format);

		Task<TranslationResponse[]> ITranslationAPI.TranslateExAsync(string[] sources, CancellationToken token, string format) => TranslateExAsync(TranslationOptions, sources, token, format);

		/// <summary>
		/// Stores the server-assigned id on the feedback object before returning it.
		/// </summary>
		async Task<string> ITranslationAPI.SendFeedbackAsync(TranslationFeedback feedback, CancellationToken token)
		{
			var feedbackId = await SendfeedbackAsync(feedback, token).ConfigureAwait(false);
			feedback.SetFeedbackId(feedbackId);
			return feedbackId;
		}

		/// <summary>
		/// Posts the feedback and returns the id from the reply.
		/// </summary>
		public async Task<string> SendfeedbackAsync(TranslationFeedback feedback, CancellationToken ct)
		{
			return await TaskEx.Run<string>(async () =>
			{
				var request = this.CreateJSONRequestMessage<TranslationFeedbackRequest>(
					"translation/feedback/add", HttpMethod.Post, new TranslationFeedbackRequest(feedback));
				HttpResponseMessage httpResponse = await Client.SendAsync(request, ct).ConfigureAwait(false);
				var response = await ReadAsValidJSONWarningErrorAsync<TranslationFeedbackResponse>(httpResponse).ConfigureAwait(false);
				return response.FeedbackId;
			}, ct);
		}

		/// <summary>
		/// Sends the input stream as the raw request body with rawBody=true, the source language
		/// and any options as query parameters. These are joined onto the request URI after an
		/// "&amp;".
		/// </summary>
		public async Task<Stream> FilterImportAsync(Stream inputStream, string sourceLanguage, CancellationToken ct, string[] options = null)
		{
			return await TaskEx.Run<Stream>(async () =>
				{
					var content = new StreamContent(inputStream);

					var queryStringFormatter = new QueryStringFormatter();
					queryStringFormatter.Add("rawBody", "true");
					queryStringFormatter.Add("source", sourceLanguage);
					queryStringFormatter.Add("options", options);

					var request = this.CreateRequestMessage("filter/import",
															HttpMethod.Post,
															content,
															"&" + queryStringFormatter);

					HttpResponseMessage httpResponse = await Client.SendAsync(request, ct).ConfigureAwait(false);

					if (httpResponse.IsSuccessStatusCode)
					{
						// The response content stream is handed to the caller as it is.
						return await httpResponse.Content.ReadAsStreamAsync().ConfigureAwait(false);
					}
					else
					{
						// The error body is read as text and included in the APIException message
						// together with the status code and reason.
						var errorContent = await httpResponse.Content.ReadAsStringAsync();

						throw new APIException($"Filter/import failed {httpResponse.StatusCode}:{httpResponse.ReasonPhrase} {errorContent}");
					}
				}, ct).ConfigureAwait(false);
		}
	}
}

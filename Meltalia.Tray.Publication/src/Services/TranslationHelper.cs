/*
 * Builds a localized copy of a publication by choosing one language entry from the DTO and
 * replacing each user-visible text with that entry's translation, looked up by a text id. The
 * publication-level Translate rebuilds the publication around a translated definition. The
 * definition overload picks the language, then fans out to the question, answer-set and answer
 * overloads, which all end in the string overload. Ids, labels, next steps, priority, design and
 * actions are copied unchanged.
 */
namespace Meltalia.Tray.Publication.Services
{
    using System.Linq;

    using Data;
    using Domain.Publications;
    using Data.Dto.Publications;
    using Utils.Options;

    using NLog;

    internal static class TranslationHelper
    {
        private static readonly Logger log = LogManager.GetCurrentClassLogger();


        /// <summary>
        /// Logs the language inputs, then wraps the translated definition in a new publication,
        /// copying the response answers and the ids across.
        /// </summary>
        internal static Domain.Publications.Publication Translate(Domain.Publications.Publication publication, Data.Dto.Publications.Publication.Types.Definition dto, string currentTwoLetterISOLanguageName)
        {
            log.Info("Campaign's default language: {DefaultLanguage}", dto.DefaultLanguage);
            log.Info("Campaign's main language: {MainLanguage}", dto.MainLanguage);
            log.Info("Machine's language settings: {currentTwoLetterISOLanguageName}", currentTwoLetterISOLanguageName);
            return new Domain.Publications.Publication(Translate(publication.Definition, dto, currentTwoLetterISOLanguageName), publication.Response.Answers, publication.PublicationId, publication.RequestId, publication.Trigger, publication.BrandingUuid, publication.BrandingHash);
        }

        /// <summary>
        /// An entry with no status counts as valid, so it only has to match by id.
        /// </summary>
        static bool IsValidTranslation(LanguageDto languageDto, string languageIdentifier)
        {
            return languageDto.Id == languageIdentifier && (!languageDto.Status.HasValue || languageDto.Status == LanguageStatus.Valid);
        }

        static PublicationDef Translate(PublicationDef definition, Data.Dto.Publications.Publication.Types.Definition dto, string languageIdentifier)
        {
            log.Debug("Try translating in {languageIdentifier}", languageIdentifier);
            // Takes the first valid entry for the machine language, else the first valid entry for
            // DefaultLanguage, else null. A null Languages list also gives null. Example: machine
            // "fr", entries en (valid) and fr (invalid), default "en": the result is en.
            var translations = dto.Languages?.FirstOrDefault(l => IsValidTranslation(l.MapFromLang(), languageIdentifier))
                               ?? dto.Languages?.FirstOrDefault(l => IsValidTranslation(l.MapFromLang(), dto.DefaultLanguage));

            // Original texts are kept when the machine language is the main language, even if a
            // matching entry exists, and also when no entry was found. The reported language is
            // MainLanguage, or the machine language when MainLanguage is null.
            if (languageIdentifier == dto.MainLanguage || translations == null)
            {
                var actualLanguageIdentifier = dto.MainLanguage ?? languageIdentifier;
                log.Debug("Assuming translation in {actualLanguageIdentifier}", actualLanguageIdentifier);
                return new PublicationDef(definition.Emitter, definition.Notification, definition.Questions, definition.FinalMessage, definition.Priority, definition.Design, actualLanguageIdentifier);
            }

            log.Info("Tanslating in {translationsId}", translations.Id);
            // Only the emitter title is translated; the name and picture are kept.
            var emitter = new Emitter(definition.Emitter.Name, Translate(definition.Emitter.Title, translations, TranslationIdProvider.EmiterTitleTextId), definition.Emitter.Picture);
            var notification = new NotificationDef(Translate(definition.Notification.Subject, translations, TranslationIdProvider.NotificationSubjectTextId), Translate(definition.Notification.Footer, translations, TranslationIdProvider.NotificationFooterTextId), definition.Notification.Frequency, definition.Notification.Duration, definition.Notification.Skip);
            var finalMessage = Translate(definition.FinalMessage, translations, TranslationIdProvider.FinalMessageTextId);
            return new PublicationDef(emitter,
                                      notification,
                                      definition.Questions.Select((q) => Translate(q, translations)).ToArray(),
                                      finalMessage,
                                      definition.Priority,
                                      definition.Design,
                                      translations.Id);
        }

        static Question Translate(Question question, Data.Dto.Publications.Publication.Types.Definition.Types.Lang translations)
        {
            // Text ids are derived from the question id, so each question resolves its own texts.
            var greeting = Translate(question.Greeting, translations, TranslationIdProvider.GetQuestionGreetingTextId(question.Id));
            var header = Translate(question.Header, translations, TranslationIdProvider.GetQuestionHeaderTextId(question.Id));
            var footer = Translate(question.Footer, translations, TranslationIdProvider.GetQuestionFooterTextId(question.Id));
            var body = Translate(question.Body, translations, TranslationIdProvider.GetQuestionBodyTextId(question.Id));
            var comment = Translate(question.Comment, translations, TranslationIdProvider.GetQuestionCommentTextId(question.Id));
            return new Question(question.Id, question.Label, greeting, header, body, Translate(question.Answers, question.Id, translations), footer, comment);
        }

        static Answers Translate(Answers answers, string questionId, Data.Dto.Publications.Publication.Types.Definition.Types.Lang translations)
        {
            // Each option is passed the question id because caption ids combine the question and
            // answer ids.
            return new Answers(answers.Type, answers.DefaultNext, answers.Options.Select((o) => Translate(o, questionId, translations)).ToArray());
        }

        static Answer Translate(Answer answer, string questionId, Data.Dto.Publications.Publication.Types.Definition.Types.Lang translations)
        {
            // The answer action is carried over unchanged.
            return new Answer(Translate(answer.Caption, translations, TranslationIdProvider.GetAnswerCaptionTextId(questionId, answer.Id)), answer.Id, answer.Label, answer.Next, answer.Action.ValueOrNull());
        }

        /// <summary>
        /// A null source text stays null. Any other text is replaced by the translation with the
        /// matching id, or by null when none matches; the original is not kept as a fallback.
        /// Example: "Hello" with no matching id becomes null.
        /// </summary>
        static string Translate(string text, Data.Dto.Publications.Publication.Types.Definition.Types.Lang translations, string translationId)
        {
            return text == null ? null : translations.Translations.FirstOrDefault(t => t.TId == translationId)?.Value;
        }
    }
}

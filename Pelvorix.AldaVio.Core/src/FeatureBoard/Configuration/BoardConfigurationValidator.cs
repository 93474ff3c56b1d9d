/*
 * Checks a board configuration against a fixed list of allowed card types and against per-call
 * limits on column width and column states. IsValid rejects a null configuration, then checks
 * cards before columns. Each check returns a ValidationResult, and only the first failure found is
 * reported, with its resource message. A configuration passes only when every card and column
 * check succeeds.
 */
using System.Collections.Generic;
using System.Linq;
using Pelvorix.AldaVio.Core.ConfigurableBoards.Model;
using Pelvorix.AldaVio.Core.ProductBacklog.Templates;
using Pelvorix.AldaVio.Domain.Properties;

namespace Pelvorix.AldaVio.Core.FeatureBoard.Configuration
{
    public class BoardConfigurationValidator
    {
        /// <summary>
        /// Filled once by the constructor with ToList, so later changes to the source sequence do
        /// not change which card types are accepted.
        /// </summary>
        private readonly List<string> _allowedCardTypes;

        public BoardConfigurationValidator(
            IEnumerable<string> allowedCardTypes)
        {
            _allowedCardTypes = allowedCardTypes.ToList();
        }
        
        public ValidationResult IsValid(BoardConfiguration boardConfiguration,
            BoardConfigurationValidationParameters boardConfigurationValidationParameters)
        {
            // A null configuration fails with no Message set. The other failures carry a message.
            if (boardConfiguration == null)
            {
                return new ValidationResult {IsValid = false};
            }

            return ValidateBoardConfiguration(boardConfiguration, boardConfigurationValidationParameters);
        }

        private ValidationResult ValidateBoardConfiguration(BoardConfiguration configuration,
            BoardConfigurationValidationParameters boardConfigurationValidationParameters)
        {
            // Cards are checked first. A configuration with bad cards and bad columns reports only
            // the card error.
            var result = ValidateCardsConfiguration(configuration.Cards);
            if (!result.IsValid)
            {
                return result;
            }

            result = ValidateColumnsConfiguration(configuration.Columns, boardConfigurationValidationParameters);
            if (!result.IsValid)
            {
                return result;
            }

            return new ValidationResult
            {
                IsValid = true,
                Message = string.Empty
            };
        }

        private ValidationResult ValidateCardsConfiguration(ICollection<BoardConfigurationCard> cards)
        {
            if (!cards.Any())
            {
                return new ValidationResult
                {
                    IsValid = false,
                    Message = Resources.BoardConfigurationNoCardError
                };
            }

            // Card types must match an allowed type exactly, using case-sensitive string equality.
            // A type is listed once per offending card, so two cards of an unknown type "X" give
            // "X, X" in the message.
            var invalidCardTypes = cards.Where(c => !_allowedCardTypes.Exists(x => x == c.CardType))
                .Select(x => x.CardType)
                .ToList();
            if (invalidCardTypes.Any())
            {
                return new ValidationResult
                {
                    IsValid = false,
                    Message = string.Format(Resources.BoardConfigurationInvalidCardTypeError, string.Join(", ", invalidCardTypes))
                };
            }

            return new ValidationResult
            {
                IsValid = true,
                Message = string.Empty
            };
        }

        private ValidationResult ValidateColumnsConfiguration(ICollection<BoardConfigurationColumn> columns,
            BoardConfigurationValidationParameters boardConfigurationValidationParameters)
        {
            if (!columns.Any())
            {
                return new ValidationResult
                {
                    IsValid = false,
                    Message = Resources.BoardConfigurationNoColumnError
                };
            }

            // Each check below runs across all columns before the next check starts. A blank title
            // in any column is therefore reported ahead of a width error in an earlier column.
            if (columns.Any(c => string.IsNullOrWhiteSpace(c.Title)))
            {
                return new ValidationResult
                {
                    IsValid = false,
                    Message = Resources.BoardConfigurationMissingColumnTitleError
                };
            }

            // Both bounds are inclusive. With MinColumnWidth 50 and MaxColumnWidth 400, widths 50
            // and 400 pass and 401 fails.
            if(columns.Any(c => c.Width < boardConfigurationValidationParameters.MinColumnWidth ||
                                c.Width > boardConfigurationValidationParameters.MaxColumnWidth))
            {
                return new ValidationResult
                {
                    IsValid = false,
                    Message = string.Format(Resources.BoardConfigurationInvalidColumnWidth,
                        boardConfigurationValidationParameters.MinColumnWidth,
                        boardConfigurationValidationParameters.MaxColumnWidth)
                };
            }

            // A column with no states and a column whose state entry has an empty value get the
            // same message.
            if (columns.Any(c => c.States.IsEmpty()))
            {
                return new ValidationResult
                {
                    IsValid = false,
                    Message = Resources.BoardConfigurationColumnMissingStateError
                };
            }

            if (columns.Any(c => c.States.Any(s => s.Value.IsEmpty())))
            {
                return new ValidationResult
                {
                    IsValid = false,
                    Message = Resources.BoardConfigurationColumnMissingStateError
                };
            }

            // Reached only when every column has at least one state and no empty state values, so
            // the per-column check below never sees an empty state set.
            if (!columns.All(column => AreColumnStatesValid(column, boardConfigurationValidationParameters)))
            {
                return new ValidationResult
                {
                    IsValid = false,
                    Message = Resources.BoardConfigurationInvalidColumnState
                };
            }

            return new ValidationResult
            {
                IsValid = true,
                Message = string.Empty
            };
        }

        /// <summary>
        /// Returns true only if each state type in the column is a key of AllowedStates and each
        /// state listed under that type is in the allowed set for the type.
        /// </summary>
        private bool AreColumnStatesValid(BoardConfigurationColumn column, BoardConfigurationValidationParameters boardConfigurationValidationParameters)
        {
            ICollection<string> allowedTypes = boardConfigurationValidationParameters.AllowedStates.Keys;

            // This check runs first, so the lookup of AllowedStates by type in the next check only
            // happens for types the parameters define.
            if (!column.States.Keys.All(type => allowedTypes.Contains(type)))
            {
                return false;
            }

            // For example, if AllowedStates maps "Task" to {"New","Done"}, a column holding "Task"
            // with {"New","Closed"} fails on "Closed".
            if (!column.States.Keys.All(type => column.States[type]
                .All(state => boardConfigurationValidationParameters.AllowedStates[type].Contains(state))))
            {
                return false;
            }
          
            return true;
        }
    }
}

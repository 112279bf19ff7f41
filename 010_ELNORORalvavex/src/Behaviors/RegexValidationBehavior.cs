/*
 * Filters what the user types into an Entry. Each text change that makes the text longer is first
 * tested by its last character and reverted if that character is rejected; otherwise every
 * rejected character is removed from the text.
 */
using System.Text.RegularExpressions;

namespace ELNORO.Ralvavex.Behaviors
{
    public class RegexValidationBehavior : Behavior<Entry>
    {
        /// <summary>
        /// The pattern is anchored to exactly one character, so each call tests a single character.
        /// </summary>
        private static readonly Regex AllowedCharactersRegex = new Regex(@"^[a-zA-ZÀ-ÖØ-öø-ÿ0-9\s""#&()*+,\-.\\/\\:?@_u|~áçíóôąćČčđėěğīİıĶŁłńŕśŞşŠšūźżŽž̈БКМСавгжиклнорстьіẞ–—‘’']$", RegexOptions.Compiled | RegexOptions.CultureInvariant);

        protected override void OnAttachedTo(Entry bindable)
        {
            base.OnAttachedTo(bindable);
            bindable.TextChanged += OnTextChanged;
        }

        protected override void OnDetachingFrom(Entry bindable)
        {
            bindable.TextChanged -= OnTextChanged;
            base.OnDetachingFrom(bindable);
        }

        private void OnTextChanged(object sender, TextChangedEventArgs e)
        {
            // Null or empty new text returns early, so clearing the field is never altered.
            if (sender is not Entry entry || string.IsNullOrEmpty(e?.NewTextValue))
                return;

            // For example, "ab" becoming "ab$" sets the text back to "ab", since $ is not in the
            // class.
            if (e.NewTextValue.Length > (e.OldTextValue?.Length ?? 0))
            {
                var newCharacter = e.NewTextValue.Last();
                if (!AllowedCharactersRegex.IsMatch(newCharacter.ToString()))
                {
                    // With no old text the entry goes back to empty.
                    entry.Text = e.OldTextValue ?? string.Empty;

                    return;
                }
            }

            if (!AllowedCharactersRegex.IsMatch(e.NewTextValue))
                entry.Text = RemoveInvalidCharacters(e.NewTextValue);
        }

        /// <summary>
        /// Keeps the characters in their order and drops each one the pattern rejects.
        /// </summary>
        private string RemoveInvalidCharacters(string input)
        {
            return new string(input.Where(c => AllowedCharactersRegex.IsMatch(c.ToString())).ToArray());
        }
    }
}

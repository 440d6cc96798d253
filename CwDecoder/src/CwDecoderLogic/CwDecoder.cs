using System;
using System.Collections.Generic;

namespace CwDecoderLogic
{
    /// <summary>
    /// Turns the key state, fed one step of about a millisecond at a time, into Morse text. The dot
    /// length follows the sender from its dots, dashes and the gaps inside characters.
    /// </summary>
    public class CwDecoder
    {
        // 60 steps is a dot at 20 WPM; the estimate stays between 60 WPM and 8 WPM.
        const float StartDot = 60, MinDot = 20, MaxDot = 150;

        internal static readonly Dictionary<string, string> Codes = new Dictionary<string, string>
        {
            { ".-", "A" }, { "-...", "B" }, { "-.-.", "C" }, { "-..", "D" }, { ".", "E" },
            { "..-.", "F" }, { "--.", "G" }, { "....", "H" }, { "..", "I" }, { ".---", "J" },
            { "-.-", "K" }, { ".-..", "L" }, { "--", "M" }, { "-.", "N" }, { "---", "O" },
            { ".--.", "P" }, { "--.-", "Q" }, { ".-.", "R" }, { "...", "S" }, { "-", "T" },
            { "..-", "U" }, { "...-", "V" }, { ".--", "W" }, { "-..-", "X" }, { "-.--", "Y" },
            { "--..", "Z" }, { "-----", "0" }, { ".----", "1" }, { "..---", "2" }, { "...--", "3" },
            { "....-", "4" }, { ".....", "5" }, { "-....", "6" }, { "--...", "7" }, { "---..", "8" },
            { "----.", "9" }, { ".-.-.-", "." }, { "--..--", "," }, { "..--..", "?" }, { "-..-.", "/" },
            { "-...-", "=" }, { "...-.-", "<SK>" }, { "-.--.", "<KN>" }
        };

        // True from the first mark of a character until that character is written.
        public bool activeSesion;

        float dot = StartDot;
        bool keyDown;
        int run;                // steps in the present mark or gap
        int flip;               // steps that the key has differed from keyDown
        string code = "";       // dots and dashes of the character being received
        bool wordEnded = true;
        bool noise;             // true from a dropped character until the next gap between characters

        /// <summary>
        /// Takes one step of the key; returns the text that this step ends, mostly "".
        /// </summary>
        public string Process(bool key)
        {
            string text = "";
            run++;
            // A change of the key counts once it has held for a sixth of a dot, so that short
            // glitches of noise are passed over.
            flip = key != keyDown ? flip + 1 : 0;
            if (flip >= dot / 6)
            {
                int length = run - flip;
                if (keyDown && !noise)
                {
                    // A mark under two dots is a dot; a dash counts as three dots.
                    bool isDot = length < 2 * dot;
                    code += isDot ? "." : "-";
                    Follow(isDot ? length : length / 3f);
                    // No Morse character has more than six elements.
                    if (code.Length > 6)
                        Drop();
                }
                else if (!keyDown && code != "")
                    Follow(length);
                if (key && !noise)
                    activeSesion = true;
                keyDown = key;
                run = flip;
                flip = 0;
            }

            // A mark of over seven dots is no Morse either.
            if (keyDown && run > 7 * dot)
                Drop();
            if (!keyDown && run > 2 * dot)
                noise = false;

            // A gap of about three dots ends the character, one of about seven the word.
            if (!keyDown && code != "" && run > 2 * dot)
            {
                string character;
                if (Codes.TryGetValue(code, out character))
                    text = character;
                code = "";
                wordEnded = false;
                activeSesion = false;
            }
            if (!keyDown && !wordEnded && run > 5 * dot)
            {
                text += " ";
                wordEnded = true;
            }
            return text;
        }

        /// <summary>
        /// Forgets all that the old tone left: the character begun, its speed and its key state.
        /// </summary>
        public void reset()
        {
            activeSesion = false;
            dot = StartDot;
            keyDown = false;
            run = 0;
            flip = 0;
            code = "";
            wordEnded = true;
            noise = false;
        }

        // Drops the character begun as noise; marks count again after a gap between characters.
        void Drop()
        {
            code = "";
            activeSesion = false;
            noise = true;
        }

        // Moves the dot length a quarter of the way towards one element's measure of it.
        void Follow(float length)
        {
            dot = Math.Min(MaxDot, Math.Max(MinDot, (3 * dot + length) / 4));
        }
    }
}

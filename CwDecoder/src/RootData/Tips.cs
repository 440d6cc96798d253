/*
 * Loads pairs of words and explanations from tips.ini and uses them in two ways on the decoded
 * text in richTextBox1. MouseMove finds the word under the pointer with GetWord, looks it up with
 * GetWordInfo and shows its explanation in _tip, gated by ToolTipsTimer. TextEditor scans the
 * newest characters for known words and inserts spaces around them. _tips_loadet is false when the
 * file is missing or fails to parse, and MouseMove then does nothing.
 */
using System;
using System.Windows.Forms;
using System.IO;


namespace RootData
{
    public class Tips
    {
        CwDecoderLogic.BaseForm _mainForm;
        public ToolTip _tip;

        public bool _tips_loadet;
        private TipsData[] _tipsData;

        /// <summary>
        /// word is compared exactly against the text; info is the explanation shown in the tooltip.
        /// </summary>
        struct TipsData
        {
            public string word;
            public string info;
        }


        public Tips(CwDecoderLogic.BaseForm form)
        {
            _mainForm = form;

            _tip = new ToolTip();
            LoadTipsIni();
        }

        private void LoadTipsIni()
        {
            string file_buff;
            
            string[] file_content;

            string file = "tips.ini";

            //get ini file to load
            if (File.Exists(file))
            {
                _tips_loadet = true;
            }
            else
            {
                _tips_loadet = false;
                // TopMost is turned off while the message box is up, so the form does not cover
                // it, and is restored afterwards.
                bool topmos = _mainForm.TopMost;
                _mainForm.TopMost = false;
                MessageBox.Show("Can't find 'tips.ini' file \nAll tips functions disabled", "Error");
                _mainForm.TopMost = topmos;
                return;
            }

            try
            {
                file_buff = File.ReadAllText(file);
                char[] delimiterChars = { '"', ';', '\t' };
                // Each record spans six fields, with the word first and its info three fields
                // later, so words are read from fields 1, 7, 13 and so on.
                file_content = file_buff.Split(delimiterChars);

                // One entry per six fields, and one for a last entry that lacks only its trailing
                // fields, as many as the loop fills.
                _tipsData = new TipsData[(file_content.Length + 1) / 6];

                int k = 0;
                for (int i = 1; i < file_content.Length - 3; i = i + 6)
                {
                    _tipsData[k].word = file_content[i];
                    _tipsData[k].info = file_content[i + 3];
                    k++;
                }
            }
            catch
            {
                // Any exception while reading, splitting or filling the entries lands here and
                // turns the tips off.
                _tips_loadet = false;
                bool topmos = _mainForm.TopMost;
                _mainForm.TopMost = false;
                MessageBox.Show("'tips.ini' file corrupted \nAll tips functions disabled", "Error");
                _mainForm.TopMost = topmos;
            }
        }

        public void MouseMove(object sender, MouseEventArgs e)
        {
            // GetCharIndexFromPosition needs non-empty text, or the index into Text is out of
            // range; past the end of the text Mono gives its length, so that is held to the last
            // character.
            if (_mainForm.richTextBox1.TextLength != 0 && _tips_loadet == true)
            {
                // The character index is capped at the last character, so GetWord indexes inside
                // the text.
                string wd = GetWord(_mainForm.richTextBox1.Text, Math.Min(_mainForm.richTextBox1.GetCharIndexFromPosition(e.Location), _mainForm.richTextBox1.TextLength - 1));
                string info = GetWordInfo(wd);

                // A word with an entry shows its tip, and a word with no entry hides any tip
                // already shown.
                if (info != "")
                {
                    //show tip
                    if (!_mainForm.ToolTipsTimer.Enabled)
                    {
                        // The tooltip is placed at the mouse X, and at the mouse Y pushed down by
                        // the form height less 50 pixels, relative to the top-level control.
                        int y_ajust = _mainForm.Height - 50;
                        _tip.ToolTipTitle = wd;
                        _tip.Show(info, _mainForm.TopLevelControl, e.X, (e.Y + y_ajust));
                        _mainForm.ToolTipsTimer.Enabled = true;
                    }
                }
                else
                {
                    //delete tips
                    _tip.Hide(_mainForm.TopLevelControl);

                }
            }
        }

        /// <summary>
        /// Example: in "CQ DE AB" at position 4, the backward scan stops at the space at 2 and the
        /// forward scan at the space at 5, so Substring gives " DE" and the result is "DE". If
        /// position is itself a space or a line break, Start and End meet and the result is empty.
        /// </summary>
        public string GetWord(string input, int position)
        {
            char c = input[position];
            int Start = 0; //Start of word;
            int End = input.Length; //End of word;

            //Process to obtain the start of the word;
            for (int j = position; j > 0; j--)
            {
                // The backward scan never checks index 0, so a word at the start of the text
                // begins at the default Start of 0.
                char s = input[j];
                if (s == ' ' || s == '\n')
                {
                    // Start lands on the delimiter itself, which Trim removes.
                    Start = j;
                    break;
                }
            }

            //Process to obtain the end of the word;
            for (int j = position; j < input.Length; j++)
            {
                char o = input[j];
                if (o == ' ' || o == '\n')
                {
                    End = j;
                    break;
                }
            }
            string word = input.Substring(Start, End - Start);

            if (word != "")
                word = word.Trim(' ', '\n');

            return word;
        }

        private string GetWordInfo(string w)
        {
            // Lookup is a linear, case-sensitive comparison, and an unknown word yields the empty
            // string.
            string word = w.Trim(' ');

            for (int i = 0; i < _tipsData.Length; i++)
            {
                if (_tipsData[i].word == word)
                {
                    return _tipsData[i].info;
                }
            }
            return "";
        }

        public void TextEditor()
        {
            string var_text = _mainForm.richTextBox1.Text;
            int var_text_l = _mainForm.richTextBox1.Text.Length;
            int pos = -1;
            bool add = false;
            bool except = false;

            // Searching starts six characters from the end, so only words in the newest text are
            // considered; a shorter text is searched whole.
            int ignore_point = 0;
            if (var_text.Length < 6) ignore_point = 0;
            else ignore_point = var_text.Length - 6;


            for (int i = 0; i < _tipsData.Length; i++)
            {
                // Only the first occurrence of each word at or after ignore_point is handled, and
                // var_text may already hold spaces inserted for earlier words.
                pos = var_text.IndexOf(_tipsData[i].word, ignore_point);

                except = false;
                add = false;

                if (pos != -1)
                {
                    // These checks leave a word alone when the character before it shows that it
                    // is part of a longer group, such as TU after B or Q.
                    if (pos > 0)
                    {
                        if (_tipsData[i].word == "DR" && var_text.Substring(pos - 1, 1) == "A")
                            except = true;
                        if (_tipsData[i].word == "TU" && var_text.Substring(pos - 1, 1) == "B")
                            except = true;
                        if (_tipsData[i].word == "TU" && var_text.Substring(pos - 1, 1) == "Q")
                            except = true;
                        if (_tipsData[i].word == "FM" && var_text.Substring(pos - 1, 1) == "C")
                            except = true;
                        if (_tipsData[i].word == "YL" && var_text.Substring(pos - 1, 1) == "X")
                            except = true;
                        if (_tipsData[i].word == "OP" && var_text.Substring(pos - 1, 1) == "H")
                            except = true;
                        if (_tipsData[i].word == "99" && var_text.Substring(pos - 1, 1) == "5")
                            except = true;
                        if (_tipsData[i].word == "ES" && var_text.Substring(pos - 1, 1) == "T")
                            except = true;
                        if (_tipsData[i].word == "UR" && var_text.Substring(pos - 1, 1) == "B")
                            except = true;
                        if (_tipsData[i].word == "GN" && var_text.Substring(pos - 1, 1) == "A")
                            except = true;
                        if (_tipsData[i].word == "SK" && var_text.Substring(pos - 1, 1) == "<")
                            except = true;
                        if (_tipsData[i].word == "KN" && var_text.Substring(pos - 1, 1) == "<")
                            except = true;
                    }
                    // The following-character checks read pos + 2, which is the character right
                    // after these two-letter words.
                    if (pos + _tipsData[i].word.Length < var_text.Length)
                    {
                        if (_tipsData[i].word == "CL" && var_text.Substring(pos + 2, 1) == "G")
                            except = true;
                        if (_tipsData[i].word == "CU" && var_text.Substring(pos + 2, 1) == "D")
                            except = true;
                        if (_tipsData[i].word == "CU" && var_text.Substring(pos + 2, 1) == "L")
                            except = true;
                        if (_tipsData[i].word == "CU" && var_text.Substring(pos + 2, 1) == "Z")
                            except = true;
                        if (_tipsData[i].word == "AB" && var_text.Substring(pos + 2, 1) == "T")
                            except = true;
                    }
                    else if (pos + _tipsData[i].word.Length == var_text.Length)
                    {
                        // CL, CU and AB that end the text are left unspaced, because the next
                        // character, which could make them part of a longer group, is not yet
                        // present.
                        if (_tipsData[i].word == "CL")
                            except = true;
                        if (_tipsData[i].word == "CU")
                            except = true;
                        if (_tipsData[i].word == "AB")
                            except = true;
                    }



                    if (!except)
                    {
                        // Example: text ending in "5NNTU" gets a space before TU, giving "5NN TU";
                        // add records the shift, so the check for a following space looks one
                        // character further on.
                        if (pos > 0 && var_text.Substring(pos - 1, 1) != " ")
                        {
                            var_text = var_text.Insert(pos, " ");
                            add = true;
                        }

                        if (add)
                        {
                            if (pos + _tipsData[i].word.Length + 1 < var_text.Length && var_text.Substring(pos + _tipsData[i].word.Length + 1, 1) != " ")
                                var_text = var_text.Insert(pos + _tipsData[i].word.Length + 1, " ");
                        }
                        else if (pos + _tipsData[i].word.Length < var_text.Length && var_text.Substring(pos + _tipsData[i].word.Length, 1) != " ")
                            var_text = var_text.Insert(pos + _tipsData[i].word.Length, " ");
                    }
                }
            }

            // The text box is rewritten only when a space was inserted, and afterwards the caret
            // moves to the end and is scrolled into view.
            if (var_text_l != var_text.Length)
            {
                _mainForm.richTextBox1.Text = "";
                _mainForm.richTextBox1.AppendText(var_text);
                _mainForm.richTextBox1.SelectionStart = _mainForm.richTextBox1.Text.Length;
                _mainForm.richTextBox1.ScrollToCaret();
            }


        }


    }
}

/*
 * Splits a full string into clickable runs. Items in RichTexts are located by their
 * DecorationText, the text between them becomes new plain RichText runs, and all of them are
 * placed into Inlines in order of position. Items are recorded as they are added to RichTexts. The
 * inlines are rebuilt on Loaded and, through the dispatcher, whenever a recorded item's
 * DecorationText changes. TextProperty has no change callback, so setting Text alone does not
 * rebuild.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Peldabex.UI.Controls
{
    public class RichTextBlock : TextBlock
    {
        /// <summary>
        /// Every item ever added to RichTexts, in the order added; that order decides which item
        /// claims a stretch of text first.
        /// </summary>
        private List<RichText> originalRichText;

        #region Dependency properties
        /// <summary>
        /// This Text and its TextProperty hide TextBlock's. The value is the source string that
        /// GenerateText splits, and what shows on screen is built in Inlines.
        /// </summary>
        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        public static readonly DependencyProperty RichTextsProperty =
            DependencyProperty.Register("RichTexts", typeof(RichTextCollection), typeof(RichTextBlock),
                new PropertyMetadata(new RichTextCollection()));

        public RichTextCollection RichTexts
        {
            get { return (RichTextCollection)GetValue(RichTextsProperty); }
            set { SetValue(RichTextsProperty, value); }
        }

        public static readonly DependencyProperty TextProperty =
               DependencyProperty.Register("Text",
               typeof(string),
               typeof(RichTextBlock), new PropertyMetadata(string.Empty));
        #endregion

        public RichTextBlock() : base()
        {
            //Decoration Text List
            originalRichText = new List<RichText>();
            // Each block gets its own collection; the metadata default would be shared by all.
            this.RichTexts = new RichTextCollection();

            // Only this collection is observed, so a collection assigned to RichTexts later does
            // not report its additions.
            this.RichTexts.CollectionChanged -= RichTexts_CollectionChanged;
            this.RichTexts.CollectionChanged += RichTexts_CollectionChanged;

            this.Loaded -= RichTextBlock_Loaded;
            this.Loaded += RichTextBlock_Loaded;
        }

        private void Item_DecorationTextChangedEvent(object sender, EventArgs e)
        {
            // BeginInvoke posts the rebuild to a later turn of the application dispatcher, so it
            // runs after the property change has finished; each change queues its own rebuild.
            Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
            {
                GenerateText();
            }));
        }

        private void RichTexts_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                // Only Add is handled, so removed items stay in originalRichText and keep taking
                // part in the split.
                originalRichText.AddRange(e.NewItems.Cast<RichText>());
            }
        }

        #region Private Methods

        private void RichTextBlock_Loaded(object sender, RoutedEventArgs e)
        {
            // Loaded can fire again when the block re-enters the tree, so unsubscribing every item
            // first keeps one handler per item.
            originalRichText.ForEach((RichText item) =>
            {
                item.DecorationTextChangedEvent -= Item_DecorationTextChangedEvent;
            });
            originalRichText.ForEach((RichText item) =>
            {
                item.DecorationTextChangedEvent += Item_DecorationTextChangedEvent;
            });
            GenerateText();
        }

        //Generate Text
        private void GenerateText()
        {
            try
            {
                string txt = this.Text; // original full text
                // Every DecorationText acts as a separator. For Text "Hello world today" and one
                // item "world", splitWords is ["Hello ", " today"]. With no items the separator
                // array is empty, so Split falls back to splitting on white space.
                string[] splitWords = this.Text.Split(this.originalRichText.Select(p => p.DecorationText).ToArray(), StringSplitOptions.RemoveEmptyEntries);

                //Dictionary to keep order text
                Dictionary<int, RichText> richTextsByIndex = new Dictionary<int, RichText>();

                //Find original RichText and remove it from the input string
                foreach (var item in originalRichText)
                {
                    // Only the first occurrence gives StartIndex, but Replace masks every
                    // occurrence. Masking with '^' keeps txt as long as Text, so later IndexOf
                    // results still line up. In the example the item gets StartIndex 6 and txt
                    // becomes "Hello ^^^^^ today".
                    if (!string.IsNullOrEmpty(item.DecorationText) && txt.Contains(item.DecorationText))
                    {
                        item.StartIndex = txt.IndexOf(item.DecorationText);
                        item.Length = item.DecorationText.Length;
                        richTextsByIndex.Add(item.StartIndex, item);
                        txt = txt.Replace(item.DecorationText, new string('^', item.DecorationText.Length)); //Replace with '^' chars -> to not use it twice if it is twice in the string
                    }
                }

                //Init counters for split string
                int i = 0, j = splitWords.Length;

                foreach (var sp in splitWords)
                {
                    // A piece whose text is already covered by masking is not found and gets no
                    // run.
                    if (txt.Contains(sp))
                    {
                        var rt = InitializeRichText(sp, ref i, j, ref txt);
                        richTextsByIndex.Add(rt.StartIndex, rt);
                    }
                }

                //Sort to get Right order
                richTextsByIndex = richTextsByIndex.OrderBy(o => o.Key).ToDictionary(p => p.Key, p => p.Value);

                //clear
                this.Inlines.Clear();

                //Add text parts in to TextBlock
                foreach (var rtpair in richTextsByIndex)
                {
                    // Runs take the block's DataContext so bindings on them resolve against it.
                    // Clearing Inlines first detaches earlier runs, including the RichTexts items,
                    // so they can be added again.
                    rtpair.Value.DataContext = this.DataContext;
                    this.Inlines.Add(rtpair.Value);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        #endregion Private Methods

        #region Initialize RichText
        private RichText InitializeRichText(string sp, ref int i, int j, ref string originalTxt)
        {
            RichText richText = new RichText();
            // New runs get only DecorationText; their own Loaded handler copies it into Text
            // because nothing is bound.
            richText.BeginInit();
            //Index of the the sub string in the text
            richText.StartIndex = originalTxt.IndexOf(sp);
            richText.Length = sp.Length;
            richText.DecorationText = sp;
            richText.EndInit();

            // In the example, "Hello " is piece 1 of 2 and takes the final else branch, so
            // positions 0 to 5 become '^'. " today" is piece 2 of 2, is found at 11, and takes the
            // i == j branch.
            ++i;
            //replace this occurrence with '^' chars, they won't shift any word, so we do not need to worry about number of text.
            if (i != j && sp == " ")
            {
                // Remove then Insert overwrites exactly this occurrence with the same number of
                // '^', keeping every index unchanged.
                originalTxt = originalTxt.Remove(richText.StartIndex, sp.Length).Insert(richText.StartIndex, new string('^', sp.Length));
                return richText;
            }
            else if (i == j)
            {
                // On the last piece, every remaining occurrence and every space is masked; txt is
                // not read after this.
                originalTxt = originalTxt.Replace(sp, new string('^', sp.Length));
                originalTxt = originalTxt.Replace(" ", new string('^', sp.Length));
            }
            else
            {
                originalTxt = originalTxt.Remove(richText.StartIndex, sp.Length).Insert(richText.StartIndex, new string('^', sp.Length));
            }

            return richText;
        }
        #endregion
    }
}

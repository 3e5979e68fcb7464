/*
 * Finds word boundaries that, when ignoreXML is set, step over HTML or XML tags and '&' entities,
 * so that "he<b>llo" reads as one run of text. Following and Preceding each call a proxy method in
 * a loop. Each proxy returns a two-element array: a flag of 1 means stop at the returned position,
 * and 0 means call the proxy again from that position. A proxy starts from the base class boundary
 * and looks for a tag or entity, either between the offset and that boundary or right at it.
 * Inline formatting tags, and entities other than &nbsp;, keep a word going when text touches them
 * on both sides.
 */
using System;

namespace Zallavio.RapidSpell.FrameWorkSpecific
{
    internal class AdvancedTextBoundaryOLD : SimpleTextBoundary
    {
        /// <summary>
        /// Turns all markup handling on or off. When false, both proxies and isAtNonWhiteSpace fall
        /// straight through to the base class.
        /// </summary>
        private bool ignoreXML;
        public bool IgnoreXML
        {
            get { return this.ignoreXML; }
            set { this.ignoreXML = value; }
        }

        /// <summary>
        /// Returns the '&gt;' that balances the '&lt;' characters counted from offset, or -1. It
        /// counts '&lt;' as +1 and '&gt;' as -1 from offset to expectedCloserOffset inclusive, and
        /// retries with the next '&gt;' while any '&lt;' is still open. For "&lt;a&lt;b&gt;&gt;"
        /// from 0, the first try at 4 leaves a count of 1 and the retry at 5 leaves 0, so 5 is
        /// returned.
        /// </summary>
        private int findPosOfCloser(int offset, int expectedCloserOffset)
        {
            int tagCloserPos = expectedCloserOffset;
            if (tagCloserPos > -1)
            {
                int countOfOpenTags = 0;
                for (int i = offset; i <= tagCloserPos; i++)
                {
                    if (this.theText[i] == '<')
                        countOfOpenTags++;

                    if (this.theText[i] == '>')
                        countOfOpenTags--;
                }

                // Each retry counts again from offset, not from the last '>'. If no further '>'
                // exists, IndexOf gives -1 and the recursion returns that -1.
                if (countOfOpenTags > 0)
                    tagCloserPos = findPosOfCloser(offset, this.theText.IndexOf('>', tagCloserPos + 1));
            }

            return tagCloserPos;
        }

        /// <summary>
        /// Starts the balanced search at the first '&gt;' at or after offset.
        /// </summary>
        private int findPosOfCloser(int offset)
        {
            return findPosOfCloser(offset, this.theText.IndexOf('>', offset));
        }

        /// <summary>
        /// Returns the index of the ';' that closes an entity name starting after the '&amp;' at
        /// offset, or -1. The name is the run of letters and digits after '&amp;', and the next
        /// character must be ';'. For "&amp;amp;" at 0 the result is 4. For "&amp;a b" it is -1,
        /// because the space ends the run.
        /// </summary>
        private int findPosOfEntityCloser(int offset)
        {
            int i = offset + 1;
            while (i < this.theText.Length && char.IsLetterOrDigit(this.theText[i]))
                i++;
            // The length check stops the read past the end when the name runs to the end of the
            // text.
            return i < this.theText.Length && this.theText[i] == ';' ? i : -1;
        }

        /// <summary>
        /// Keeps calling FollowingProxy until it reports a stop. Each continue moves offset
        /// forward, so one word can span several inline tags or entities in a row.
        /// </summary>
        public override int Following(int offset)
        {
            bool exit = false;
            while (!exit)
            {
                int[] proxy = FollowingProxy(offset);
                exit = proxy[0] == 1 ? true : false;
                offset = proxy[1];
            }
            return offset;
        }

        /// <summary>
        /// Returns {flag, position}. The cases are tested in order: a '&lt;' before the base
        /// boundary, an '&amp;' before it, a '&lt;' exactly at it, then an '&amp;' exactly at it.
        /// Only the first case that matches is used.
        /// </summary>
        private int[] FollowingProxy(int offset)
        {
            if (this.ignoreXML)
            {
                int tagCloserPos;
                // The two IndexOf searches below look only between offset and this position. The
                // later cases test the character sitting at it.
                int offsetOfNextSpace = base.Following(offset);
                int offsetOfXmlOpener;
                if ((offsetOfXmlOpener = theText.IndexOf('<',offset, offsetOfNextSpace-offset)) > -1)//<font
                {
                    // Uses the balanced search, so a nested '<' inside the tag does not end it
                    // early.
                    if ((tagCloserPos = this.findPosOfCloser(offsetOfXmlOpener)) > -1)
                    {
                        // isAtNonWhiteSpace is false at whitespace and, with ignoreXML on, also at
                        // '&'. Such offsets take the continue branch at the end of this block.
                        if (this.isAtNonWhiteSpace(offset))
                        {
                            // Text must follow the '>' directly for the word to run through the
                            // tag. A tag before whitespace or the end of the text ends the step
                            // just past its '>'.
                            if (tagCloserPos < theText.Length - 1 && isAtNonWhiteSpace(tagCloserPos + 1))
                            {
                                // Case-insensitive test for an inline formatting tag. "font",
                                // "strong" and "basefont" match anywhere between '<' and '>',
                                // attributes included. The other names must match the whole tag
                                // including its '>', so "<br>" does not match "<b>".
                                if (theText.ToLower().IndexOf("font", offsetOfXmlOpener, tagCloserPos - offsetOfXmlOpener) > -1 ||
                                    theText.ToLower().IndexOf("strong", offsetOfXmlOpener, tagCloserPos - offsetOfXmlOpener) > -1 ||
                                    theText.ToLower().IndexOf("basefont", offsetOfXmlOpener, tagCloserPos - offsetOfXmlOpener) > -1 ||
                                    theText.ToLower().IndexOf("<big>", offsetOfXmlOpener, tagCloserPos - offsetOfXmlOpener + 1) > -1 ||
                                    theText.ToLower().IndexOf("</big>", offsetOfXmlOpener, tagCloserPos - offsetOfXmlOpener + 1) > -1 ||
                                    theText.ToLower().IndexOf("<small>", offsetOfXmlOpener, tagCloserPos - offsetOfXmlOpener + 1) > -1 ||
                                    theText.ToLower().IndexOf("</small>", offsetOfXmlOpener, tagCloserPos - offsetOfXmlOpener + 1) > -1 ||
                                    theText.ToLower().IndexOf("<tt>", offsetOfXmlOpener, tagCloserPos - offsetOfXmlOpener + 1) > -1 ||
                                    theText.ToLower().IndexOf("</tt>", offsetOfXmlOpener, tagCloserPos - offsetOfXmlOpener + 1) > -1 ||
                                    theText.ToLower().IndexOf("<em>", offsetOfXmlOpener, tagCloserPos - offsetOfXmlOpener + 1) > -1 ||
                                    theText.ToLower().IndexOf("</em>", offsetOfXmlOpener, tagCloserPos - offsetOfXmlOpener + 1) > -1 ||
                                    theText.ToLower().IndexOf("<pre>", offsetOfXmlOpener, tagCloserPos - offsetOfXmlOpener + 1) > -1 ||
                                    theText.ToLower().IndexOf("</pre>", offsetOfXmlOpener, tagCloserPos - offsetOfXmlOpener + 1) > -1 ||
                                    theText.ToLower().IndexOf("<b>", offsetOfXmlOpener, tagCloserPos - offsetOfXmlOpener + 1) > -1 ||
                                    theText.ToLower().IndexOf("</b>", offsetOfXmlOpener, tagCloserPos - offsetOfXmlOpener + 1) > -1 ||
                                    theText.ToLower().IndexOf("<s>", offsetOfXmlOpener, tagCloserPos - offsetOfXmlOpener + 1) > -1 ||
                                    theText.ToLower().IndexOf("</s>", offsetOfXmlOpener, tagCloserPos - offsetOfXmlOpener + 1) > -1 ||
                                    theText.ToLower().IndexOf("<i>", offsetOfXmlOpener, tagCloserPos - offsetOfXmlOpener + 1) > -1 ||
                                    theText.ToLower().IndexOf("</i>", offsetOfXmlOpener, tagCloserPos - offsetOfXmlOpener + 1) > -1 ||
                                    theText.ToLower().IndexOf("<u>", offsetOfXmlOpener, tagCloserPos - offsetOfXmlOpener + 1) > -1 ||
                                    theText.ToLower().IndexOf("</u>", offsetOfXmlOpener, tagCloserPos - offsetOfXmlOpener + 1) > -1)
                                {
                                    // An inline tag with text on both sides continues the scan
                                    // from the first character after '>'. For "he<b>llo" with the
                                    // '<' at 2 before the base boundary, the closer is 4, 'l'
                                    // follows, and scanning resumes at 5.
                                    return new int[] { 0, tagCloserPos + 1 };
                                }
                                else
                                {
                                    // Any other tag between word characters ends the word right
                                    // after its '>'.
                                    if (tagCloserPos < theText.Length)
                                        return new int[] { 1, tagCloserPos + 1 };
                                    else
                                        return new int[] { 1, tagCloserPos };
                                }
                            }
                            else
                            {
                                if (tagCloserPos < theText.Length)
                                    return new int[] { 1, tagCloserPos + 1 };
                                else
                                    return new int[] { 1, tagCloserPos };
                            }
                        }
                        else
                        {
                            // Offset is on whitespace or an '&': scanning continues from the '>'
                            // itself rather than past it.
                            return new int[] { 0, tagCloserPos };
                        }
                    }
                    else//not closer found just return the space
                    {
                        return new int[]{1, offsetOfNextSpace };
                    }
                }

                //The next one handles the HTML entity &nbsp;, only when it's the only Following after an entity
                /*entity definitions example:
                 * 			<!ENTITY nbsp   "&#160;" -- no-break space = non-breaking space, U+00A0 ISOnum -->
                 * */
                else if (( offsetOfXmlOpener=this.theText.IndexOf('&', offset, offsetOfNextSpace - offset)) > -1)
                {
                    // An '&' counts as an entity only when a letter follows it and a ';' ends the
                    // run of letters and digits after it. "&#160;" fails the letter test and ends
                    // at the base boundary.
                    if ((tagCloserPos = this.findPosOfEntityCloser(offsetOfXmlOpener)) > -1 &&// find the HTML entity: &nbsp;
                        offsetOfXmlOpener + 1 < theText.Length &&
                        char.IsLetter(this.theText[offsetOfXmlOpener + 1]))
                    {
                        // Entities follow the same split as tags, depending on whether the step
                        // began on a word character.
                        if (this.isAtNonWhiteSpace(offset))
                        {
                            // The character after ';' must be a word character for the word to
                            // carry on. Otherwise the step ends just past the ';'.
                            if (tagCloserPos < theText.Length - 1 && isAtNonWhiteSpace(tagCloserPos + 1))
                            {
                                // Inside a word, an entity other than &nbsp; before more text
                                // keeps the word going. &nbsp; ends the step just after its ';'.
                                if (theText.ToLower().IndexOf("nbsp", offsetOfXmlOpener, tagCloserPos - offsetOfXmlOpener) == -1)//not &nbsp;
                                {
                                    return new int[] { 0, tagCloserPos + 1 };//move to next space char
                                }
                                else
                                {
                                    if (tagCloserPos < theText.Length)
                                        return new int[] { 1, tagCloserPos + 1 };
                                    else
                                        return new int[] { 1, tagCloserPos };
                                }
                            }
                            else
                            {
                                if (tagCloserPos < theText.Length)
                                    return new int[] { 1, tagCloserPos + 1 };
                                else
                                    return new int[] { 1, tagCloserPos };
                            }
                        }
                        else
                        {
                            //bunch of conditions related to &nbsp; to decide whether to skip over it
                            if (tagCloserPos < theText.Length - 1 && isAtNonWhiteSpace(tagCloserPos + 1))
                            {
                                // From whitespace or an '&', an entity with text right after it
                                // ends the step just past its ';' in both branches. This leaves
                                // the entity outside the next word.
                                if (theText.ToLower().IndexOf("nbsp", offsetOfXmlOpener, tagCloserPos - offsetOfXmlOpener) == -1)
                                {
                                    return new int[] { 1, tagCloserPos + 1 };//has next non-space, so skip over entity
                                }
                                else 
                                {
                                    if (tagCloserPos < theText.Length)
                                        return new int[] { 1, tagCloserPos + 1 };
                                    else
                                        return new int[] { 1, tagCloserPos };
                                }
                            }
                            else
                            {
                                // With whitespace or the end of the text after the ';', the loop
                                // carries on from the ';' position itself.
                                if (tagCloserPos < theText.Length)
                                    return new int[] { 0, tagCloserPos };//skip over entity
                                else
                                    return new int[] { 1, tagCloserPos };
                            }
                        }
                    }
                    else
                    {
                        // An '&' that is not a letter-led name closed by ';', such as "&#160;",
                        // leaves the base boundary unchanged.
                        return new int[] { 1, offsetOfNextSpace };
                    }
                }
                else if (offsetOfNextSpace<theText.Length && isAtNonWhiteSpace(offset) && theText[offsetOfNextSpace] == '<' )//if next char is an opentag <font
                {
                    offsetOfXmlOpener = offsetOfNextSpace;

                    // The opener is the boundary character itself. Its closer is the first '>'
                    // after it, not the balanced one from findPosOfCloser.
                    if (offsetOfXmlOpener > -1)
                        tagCloserPos = this.theText.IndexOf('>', offsetOfXmlOpener);
                    else 
                        tagCloserPos = -1;

                    if (tagCloserPos > -1)//if at <font>
                    {
                        //if its already at the end of the string, dont need to send it elsewhgere
                        if (tagCloserPos >= theText.Length -1 || !isAtNonWhiteSpace(tagCloserPos + 1))//if at the end
                        {
                            // A tag that ends the text or is followed by whitespace stays outside
                            // the word, so the step stops on its '<'.
                            return new int[] { 1, offsetOfNextSpace };//just return left at the end
                        }
                    }
                    // Same inline-tag list as above, but here every name, "font" included, is
                    // searched up to and including the '>'.
                    if (offsetOfXmlOpener > -1 && tagCloserPos > -1 && (
                        this.theText.ToLower().IndexOf("font", offsetOfXmlOpener, tagCloserPos - offsetOfXmlOpener + 1) > -1 ||
                        theText.ToLower().IndexOf("strong", offsetOfXmlOpener, tagCloserPos - offsetOfXmlOpener + 1) > -1 ||
                        theText.ToLower().IndexOf("basefont", offsetOfXmlOpener, tagCloserPos - offsetOfXmlOpener + 1) > -1 ||
                        theText.ToLower().IndexOf("<big>", offsetOfXmlOpener, tagCloserPos - offsetOfXmlOpener + 1) > -1 ||
                        theText.ToLower().IndexOf("</big>", offsetOfXmlOpener, tagCloserPos - offsetOfXmlOpener + 1) > -1 ||
                        theText.ToLower().IndexOf("<small>", offsetOfXmlOpener, tagCloserPos - offsetOfXmlOpener + 1) > -1 ||
                        theText.ToLower().IndexOf("</small>", offsetOfXmlOpener, tagCloserPos - offsetOfXmlOpener + 1) > -1 ||
                        theText.ToLower().IndexOf("<tt>", offsetOfXmlOpener, tagCloserPos - offsetOfXmlOpener + 1) > -1 ||
                        theText.ToLower().IndexOf("</tt>", offsetOfXmlOpener, tagCloserPos - offsetOfXmlOpener + 1) > -1 ||
                        theText.ToLower().IndexOf("<em>", offsetOfXmlOpener, tagCloserPos - offsetOfXmlOpener + 1) > -1 ||
                        theText.ToLower().IndexOf("</em>", offsetOfXmlOpener, tagCloserPos - offsetOfXmlOpener + 1) > -1 ||
                        theText.ToLower().IndexOf("<pre>", offsetOfXmlOpener, tagCloserPos - offsetOfXmlOpener + 1) > -1 ||
                        theText.ToLower().IndexOf("</pre>", offsetOfXmlOpener, tagCloserPos - offsetOfXmlOpener + 1) > -1 ||
                        theText.ToLower().IndexOf("<b>", offsetOfXmlOpener, tagCloserPos - offsetOfXmlOpener + 1) > -1 ||
                        theText.ToLower().IndexOf("</b>", offsetOfXmlOpener, tagCloserPos - offsetOfXmlOpener + 1) > -1 ||
                        theText.ToLower().IndexOf("<s>", offsetOfXmlOpener, tagCloserPos - offsetOfXmlOpener + 1) > -1 ||
                        theText.ToLower().IndexOf("</s>", offsetOfXmlOpener, tagCloserPos - offsetOfXmlOpener + 1) > -1 ||
                        theText.ToLower().IndexOf("<i>", offsetOfXmlOpener, tagCloserPos - offsetOfXmlOpener + 1) > -1 ||
                        theText.ToLower().IndexOf("</i>", offsetOfXmlOpener, tagCloserPos - offsetOfXmlOpener + 1) > -1 ||
                        theText.ToLower().IndexOf("<u>", offsetOfXmlOpener, tagCloserPos - offsetOfXmlOpener + 1) > -1 ||
                        theText.ToLower().IndexOf("</u>", offsetOfXmlOpener, tagCloserPos - offsetOfXmlOpener + 1) > -1)) 
                    {
                        if (tagCloserPos < theText.Length - 1 && isAtNonWhiteSpace(tagCloserPos + 1))
                        {
                            // For "he<b>llo" with the base boundary on the '<' at 2, the closer is
                            // 4 and 'l' follows, so scanning continues from 5.
                            return new int[] { 0, tagCloserPos + 1 };
                        }
                        else
                        {
                            if (tagCloserPos < theText.Length)
                                return new int[] { 1, tagCloserPos + 1 };
                            else
                                return new int[] { 1, tagCloserPos };
                        }
                    }
                    // Any other tag touching the word ends it at the '<'.
                    return new int[] { 1, offsetOfNextSpace };
                }
                else if (offsetOfNextSpace < theText.Length && isAtNonWhiteSpace(offset) && theText[offsetOfNextSpace] == '&' &&
                    offsetOfNextSpace + 1 < theText.Length && char.IsLetter(this.theText[offsetOfNextSpace + 1]))
                {
                    // Entity starting exactly at the boundary: one other than &nbsp; continues the
                    // word past its ';'. &nbsp;, or an '&' whose name no ';' closes, ends the word
                    // at the '&'.
                    offsetOfXmlOpener = offsetOfNextSpace;

                    if (offsetOfXmlOpener > -1)
                        tagCloserPos = this.findPosOfEntityCloser(offsetOfXmlOpener);
                    else
                        tagCloserPos = -1;

                    // The &nbsp; test spans from '&' through ';'. A -1 closer short-circuits
                    // before the search, so IndexOf never gets a negative count.
                    if (offsetOfXmlOpener > -1 && tagCloserPos > -1 && theText.ToLower().IndexOf("nbsp", offsetOfXmlOpener, tagCloserPos - offsetOfXmlOpener + 1) == -1)
                    {
                        return new int[] { 0, tagCloserPos + 1 };
                    }
                    else
                    {
                        if (tagCloserPos < theText.Length)
                            return new int[] { 1, offsetOfXmlOpener };
                        else
                            return new int[] { 1, tagCloserPos };
                    }
                }
                else
                    return new int[] { 1, offsetOfNextSpace };
            }

            // With markup handling off, a single base step is always final.
            return new int[] { 1, base.Following(offset) };
        }

        /// <summary>
        /// Backward counterpart of Following: repeats PrecedingProxy until it returns a flag of 1,
        /// moving offset back on each continue.
        /// </summary>
        public override int Preceding(int offset)
        {
            bool exit = false;
            while (!exit)
            {
                int[] proxy = PrecedingProxy(offset);
                exit = proxy[0] == 1 ? true : false;
                offset = proxy[1];
            }
            return offset;
        }

        /// <summary>
        /// Looks back from offset instead of forward. Its cases are: a '&gt;' between the base
        /// boundary and offset, then offset inside a tag, then a '&gt;' just before the base
        /// boundary. The first and last cases need a boundary above 0, so a base result of 0 skips
        /// them.
        /// </summary>
        private int[] PrecedingProxy(int offset)
        {
            if (this.ignoreXML)
            {
                int tagOpenerPos;
                int offsetOfPrevSpace = base.Preceding(offset);
                int offsetOfXmlCloser;
                // Takes the first '>' from the base boundary up to offset, then the nearest '<' at
                // or before that '>'.
                if (offsetOfPrevSpace > 0 && (offsetOfXmlCloser = theText.IndexOf('>', offsetOfPrevSpace, offset - offsetOfPrevSpace)) > -1) {
                    if ((tagOpenerPos = this.theText.LastIndexOf('<', offsetOfXmlCloser)) > -1)
                    {
                        // From a word character, the tag joins the word only if text ends right
                        // before its '<'.
                        if (this.isAtNonWhiteSpace(offset))
                        {
                            if (tagOpenerPos > 0 && isAtNonWhiteSpace(tagOpenerPos - 1))
                            {
                                // Same case-insensitive inline-tag test as in FollowingProxy, run
                                // from the '<' up to the '>'.
                                if (theText.ToLower().IndexOf("font", tagOpenerPos, offsetOfXmlCloser - tagOpenerPos) > -1 ||
                                    theText.ToLower().IndexOf("strong", tagOpenerPos, offsetOfXmlCloser - tagOpenerPos) > -1 ||
                                    theText.ToLower().IndexOf("basefont", tagOpenerPos, offsetOfXmlCloser - tagOpenerPos) > -1 ||
                                    theText.ToLower().IndexOf("<big>", tagOpenerPos, offsetOfXmlCloser - tagOpenerPos + 1) > -1 ||
                                    theText.ToLower().IndexOf("</big>", tagOpenerPos, offsetOfXmlCloser - tagOpenerPos + 1) > -1 ||
                                    theText.ToLower().IndexOf("<small>", tagOpenerPos, offsetOfXmlCloser - tagOpenerPos + 1) > -1 ||
                                    theText.ToLower().IndexOf("</small>", tagOpenerPos, offsetOfXmlCloser - tagOpenerPos + 1) > -1 ||
                                    theText.ToLower().IndexOf("<tt>", tagOpenerPos, offsetOfXmlCloser - tagOpenerPos + 1) > -1 ||
                                    theText.ToLower().IndexOf("</tt>", tagOpenerPos, offsetOfXmlCloser - tagOpenerPos + 1) > -1 ||
                                    theText.ToLower().IndexOf("<em>", tagOpenerPos, offsetOfXmlCloser - tagOpenerPos + 1) > -1 ||
                                    theText.ToLower().IndexOf("</em>", tagOpenerPos, offsetOfXmlCloser - tagOpenerPos + 1) > -1 ||
                                    theText.ToLower().IndexOf("<pre>", tagOpenerPos, offsetOfXmlCloser - tagOpenerPos + 1) > -1 ||
                                    theText.ToLower().IndexOf("</pre>", tagOpenerPos, offsetOfXmlCloser - tagOpenerPos + 1) > -1 ||
                                    theText.ToLower().IndexOf("<b>", tagOpenerPos, offsetOfXmlCloser - tagOpenerPos + 1) > -1 ||
                                    theText.ToLower().IndexOf("</b>", tagOpenerPos, offsetOfXmlCloser - tagOpenerPos + 1) > -1 ||
                                    theText.ToLower().IndexOf("<s>", tagOpenerPos, offsetOfXmlCloser - tagOpenerPos + 1) > -1 ||
                                    theText.ToLower().IndexOf("</s>", tagOpenerPos, offsetOfXmlCloser - tagOpenerPos + 1) > -1 ||
                                    theText.ToLower().IndexOf("<i>", tagOpenerPos, offsetOfXmlCloser - tagOpenerPos + 1) > -1 ||
                                    theText.ToLower().IndexOf("</i>", tagOpenerPos, offsetOfXmlCloser - tagOpenerPos + 1) > -1 ||
                                    theText.ToLower().IndexOf("<u>", tagOpenerPos, offsetOfXmlCloser - tagOpenerPos + 1) > -1 ||
                                    theText.ToLower().IndexOf("</u>", tagOpenerPos, offsetOfXmlCloser - tagOpenerPos + 1) > -1)
                                {
                                    // Continue backwards from the '<'. For "he<b>llo" the next
                                    // step starts at 2.
                                    return new int[] { 0, tagOpenerPos };
                                }
                                else
                                {
                                    // Other tags end the step one character before the '<'. When
                                    // the '<' is at 0, the step stays on it.
                                    if (tagOpenerPos > 0)
                                        return new int[] { 1, tagOpenerPos - 1 };
                                    else
                                        return new int[] { 1, tagOpenerPos};
                                }
                            }
                            else
                            {
                                if (tagOpenerPos > 0)
                                    return new int[] { 1, tagOpenerPos - 1 };
                                else
                                    return new int[] { 1, tagOpenerPos};
                            }
                        }
                        else
                        {
                            // From whitespace or an '&', continue from the '<'.
                            return new int[] { 0, tagOpenerPos };
                        }
                    }
                    else
                    {
                        // A '>' with no '<' before it is left as text, and the base boundary
                        // stands.
                        return new int[] { 1, offsetOfPrevSpace };
                    }
                }
                else if (isInsideXMLTag(offset))//if at ctrl+b & its inside a tag name (<task_>)
                {
                    // Offset lies inside a tag, so the step lands on the base boundary before that
                    // tag's '<'.
                    return new int[] { 1, base.Preceding((this.theText.LastIndexOf('<', offset)))};//just go to the end of the next <
                }
                else if (offsetOfPrevSpace > 0 && isAtNonWhiteSpace(offset) && theText[offsetOfPrevSpace-1] == '>')//if preceding char is a closetag >font<
                {
                    offsetOfXmlCloser = offsetOfPrevSpace;
                    // Looks back from the boundary for the '<' of the tag that ends just before
                    // it.
                    if (offsetOfXmlCloser > -1)
                        tagOpenerPos = this.theText.LastIndexOf('<', offsetOfXmlCloser);
                    else
                        tagOpenerPos = -1;

                    if (tagOpenerPos > -1 && offsetOfXmlCloser > -1)
                    {
                        if (this.theText.ToLower().IndexOf("font", tagOpenerPos, offsetOfXmlCloser - tagOpenerPos + 1) > -1 ||
                            theText.ToLower().IndexOf("strong", tagOpenerPos, offsetOfXmlCloser - tagOpenerPos + 1) > -1 ||
                            theText.ToLower().IndexOf("basefont", tagOpenerPos, offsetOfXmlCloser - tagOpenerPos + 1) > -1 ||
                            theText.ToLower().IndexOf("<big>", tagOpenerPos, offsetOfXmlCloser - tagOpenerPos + 1) > -1 ||
                            theText.ToLower().IndexOf("</big>", tagOpenerPos, offsetOfXmlCloser - tagOpenerPos + 1) > -1 ||
                            theText.ToLower().IndexOf("<small>", tagOpenerPos, offsetOfXmlCloser - tagOpenerPos + 1) > -1 ||
                            theText.ToLower().IndexOf("</small>", tagOpenerPos, offsetOfXmlCloser - tagOpenerPos + 1) > -1 ||
                            theText.ToLower().IndexOf("<tt>", tagOpenerPos, offsetOfXmlCloser - tagOpenerPos + 1) > -1 ||
                            theText.ToLower().IndexOf("</tt>", tagOpenerPos, offsetOfXmlCloser - tagOpenerPos + 1) > -1 ||
                            theText.ToLower().IndexOf("<em>", tagOpenerPos, offsetOfXmlCloser - tagOpenerPos + 1) > -1 ||
                            theText.ToLower().IndexOf("</em>", tagOpenerPos, offsetOfXmlCloser - tagOpenerPos + 1) > -1 ||
                            theText.ToLower().IndexOf("<pre>", tagOpenerPos, offsetOfXmlCloser - tagOpenerPos + 1) > -1 ||
                            theText.ToLower().IndexOf("</pre>", tagOpenerPos, offsetOfXmlCloser - tagOpenerPos + 1) > -1 ||
                            theText.ToLower().IndexOf("<b>", tagOpenerPos, offsetOfXmlCloser - tagOpenerPos + 1) > -1 ||
                            theText.ToLower().IndexOf("</b>", tagOpenerPos, offsetOfXmlCloser - tagOpenerPos + 1) > -1 ||
                            theText.ToLower().IndexOf("<s>", tagOpenerPos, offsetOfXmlCloser - tagOpenerPos + 1) > -1 ||
                            theText.ToLower().IndexOf("</s>", tagOpenerPos, offsetOfXmlCloser - tagOpenerPos + 1) > -1 ||
                            theText.ToLower().IndexOf("<i>", tagOpenerPos, offsetOfXmlCloser - tagOpenerPos + 1) > -1 ||
                            theText.ToLower().IndexOf("</i>", tagOpenerPos, offsetOfXmlCloser - tagOpenerPos + 1) > -1 ||
                            theText.ToLower().IndexOf("<u>", tagOpenerPos, offsetOfXmlCloser - tagOpenerPos + 1) > -1 ||
                            theText.ToLower().IndexOf("</u>", tagOpenerPos, offsetOfXmlCloser - tagOpenerPos + 1) > -1)
                        {
                            // An inline tag glued to text on its left continues the scan from its
                            // '<'. Otherwise the step stops one character before the '<'.
                            if (tagOpenerPos > 0 && isAtNonWhiteSpace(tagOpenerPos - 1))
                            {
                                return new int[] { 0, tagOpenerPos};
                            }
                            else
                            {
                                if (tagOpenerPos > 0)
                                    return new int[] { 1, tagOpenerPos - 1 };
                                else
                                    return new int[] { 1, tagOpenerPos};
                            }
                        }
                        // A non-inline tag keeps the base boundary.
                        return new int[] { 1, offsetOfPrevSpace };
                    }
                    else
                    {
                        return new int[] { 1, offsetOfPrevSpace };
                    }
                }
                else
                {
                    // No markup near the boundary, so the base result is final.
                    return new int[] { 1, offsetOfPrevSpace };
                }
            }

            // With markup handling off, a single base step is always final.
            return new int[] { 1, base.Preceding(offset) };
        }

        /// <summary>
        /// True when pos, strictly between 0 and the length, lies after a '&lt;' that no '&gt;' has
        /// closed yet, and the next '&gt;' comes before the next '&lt;'. In "x&lt;b&gt;y&lt;i&gt;"
        /// at position 2: last '&lt;' is 1, last '&gt;' is -1, next '&lt;' is 5 and next '&gt;' is
        /// 3, so the result is true. When no '&lt;' follows pos, IndexOf gives -1 and the last test
        /// is false.
        /// </summary>
        private bool isInsideXMLTag(int pos)
        {
            if (pos > 0 && pos < theText.Length)
            {
                int lastLeftBrackPos = theText.LastIndexOf('<', pos);
                int lastRightBrackPos = theText.LastIndexOf('>', pos);
                int NextLeftBrackPos = theText.IndexOf('<', pos);
                int NextRightBrackPos = theText.IndexOf('>', pos);

                return lastLeftBrackPos > -1 && NextRightBrackPos > -1 && lastRightBrackPos < lastLeftBrackPos && (NextLeftBrackPos > NextRightBrackPos);
            }
            return false;
        }

        /// <summary>
        /// Position equal to the length reads as whitespace, so callers can probe just past the
        /// last character. With ignoreXML on, '&amp;' also reads as whitespace, which sends entity
        /// starts to the proxies' "not on a word" branches.
        /// </summary>
        protected override bool isAtNonWhiteSpace(int position)
        {
            if (position == theText.Length)
            {
                return false;
            }

            return (this.theText[position] != '&' && this.IgnoreXML || !this.IgnoreXML) && 
                base.isAtNonWhiteSpace(position);
                
        }
    }
}

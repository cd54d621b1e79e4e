using System;
using System.Collections;  // For ArrayList
using System.Collections.Generic;
using System.Text;
using System.Linq;
using System.Xml;
using System.IO;
using System.Windows.Forms;
using System.Drawing;
using ZALDETIA.CommonLibrary.Quotation;
using ZALDETIA.CommonLibrary;

namespace ZALDETIA.CommonLibrary
{
	/// <summary>
	/// Static helpers that read and write per-field note XML under a "notes" root, in plain or
	/// multi-author rich form, and fill rich text boxes from it.
	/// </summary>
	public static class NotesHelper
	{
        /// <summary>
        /// Marks the boundary between authored note blocks in the rich form; both the writer and
        /// the reader split and join on this exact text, so changing it orphans notes already saved
        /// with the old marker.
        /// </summary>
        public const string NOTE_SEPARATOR = "//=======================================//";
        //the client places repeatable made for you types of notes

        //the structure of these writers is generally based off of whether the structure that is set up in the note data fields in the lookupsdbs for that quote
        //and the structure that is on the current quote note fields. for example if the lookupsdb is configured to Rich Text, and the current quote is plain text, the plain text notes
        //will be convert to Rich text structure

        /// <summary>
        /// Gets the Note Data Structure version that is currently configured in the DataSource back to the caller
        /// </summary>
        /// <param name="Data">XmlDocument</param>
        /// <returns>NoteStructureVersion</returns>
        public static NoteStructureVersion GetDataStructure(XmlDocument Data)
        {
            // A document with no NoteStructureVersion element counts as plain text; only a null
            // document or an unknown number gives Error.
            NoteStructureVersion NSV = NoteStructureVersion.PlainText;
            if (Data != null)
            {
                XmlNode Node = Data.SelectSingleNode("notes/NoteStructureVersion");
                if (Node != null)
                {
                    // The stored numbers are the enum's integer values, so "2" read here matches
                    // what WriteNoteStructureString writes for RichTextVersion1.
                    switch (Node.InnerText)
                    {
                        case "1":
                            NSV = NoteStructureVersion.PlainText;
                            break;
                        case "2":
                            NSV = NoteStructureVersion.RichTextVersion1;
                            break;
                        case "3":
                            NSV = NoteStructureVersion.PlainTextWithLastUpdated;
                            break;
                        default:
                            NSV = NoteStructureVersion.Error;
                            break;
                    }
                }
            }
            else
            {
                return NoteStructureVersion.Error;
            }
            return NSV;
        }
        
        #region public static GetNoteStructureString xmlwriter
        /// <summary>
        /// Gets the Notes structure String from the method parameters and writes it to the XMLWriter it is passed
        /// </summary>
        /// <param name="Writer"></param>
        /// <param name="NSV"></param>
        public static void WriteNoteStructureString(
            ref XmlWriter Writer,
            NoteStructureVersion NSV)
        {
            Writer.WriteStartElement("NoteStructureVersion");
            // Writes the enum as its integer, which GetDataStructure maps back, so renumbering the
            // enum breaks notes saved earlier.
            Writer.WriteString(((int)NSV).ToString());
            Writer.WriteEndElement();
        }
        #endregion

        #region public static GetTextFromReachText
        /// <summary>
        /// Gets passed side the text from a rich textbox control.
        /// </summary>
        /// <param name="rtBox"></param>
        /// <returns></returns>
        public static string GetTextFromRichTextBox(RichTextBox rtBox)
        {
            string MainText = string.Empty;

            if (rtBox != null)
            {
                // Leading and trailing whitespace, including the newlines around protected blocks,
                // is dropped; a null box gives an empty string.
                MainText = rtBox.Text.Trim();
            }
            return MainText;
        }
        #endregion

        #region public static GetNotesXML xmlwriter
        // Saves a note field's current values to the Xml provided, based on the passed in transforming format.
        /// <summary>
        /// Saves a note field's current values to the Xml provided, based on the passed in transforming format.
        /// </summary>
        /// <param name="Writer">XmlWriter</param>
        /// <param name="NoteStructureCurrentVersion">NoteStructureVersion</param>
        /// <param name="NoteStructureConfigVersion">NoteStructureVersion</param>
        /// <param name="data">string</param>
        /// <param name="Username">string</param>
        public static void GenerateXMLForTextBox(
            ref XmlWriter Writer,
            NoteStructureVersion NoteStructureCurrentVersion,
            NoteStructureVersion NoteStructureConfigVersion,
            string data,
            string Username,
            int NoteNumber, string lastModifiedDateTime, string lastModifiedUser)
        {
            // The configured structure decides the output shape; the current structure only
            // matters when rich text is configured, to choose how to convert the incoming text.
            switch (NoteStructureConfigVersion)
            {
                case NoteStructureVersion.PlainText:
                case NoteStructureVersion.PlainTextWithLastUpdated:
                    // Element names are "note" plus the field number, e.g. field 3 is written as
                    // "note3", and the readers look up the same name.
                    Writer.WriteStartElement("note" + NoteNumber.ToString());
                    if (NoteStructureConfigVersion == NoteStructureVersion.PlainTextWithLastUpdated)
                    {
                        Writer.WriteAttributeString("lastmodifieddatetime", lastModifiedDateTime);
                        Writer.WriteAttributeString("lastmodifiedusername", lastModifiedUser);
                    }
                    Writer.WriteString(data);
                    Writer.WriteEndElement();
                    break;
                case NoteStructureVersion.RichTextVersion1:
                    switch (NoteStructureCurrentVersion)
                    {
                        case NoteStructureVersion.PlainText:
                        case NoteStructureVersion.PlainTextWithLastUpdated:
                        case NoteStructureVersion.Error:
                            // do a basic conversion for the current note text data
                            //add the current plaintext note as a made on unknow user on quote open note
                            Writer.WriteStartElement("note" + NoteNumber.ToString());
                            // Empty plain text yields an empty noteN element with no authored
                            // child, so no blank note gets attributed to the user.
                            if (data.Length > 0)
                            {
                                Writer.WriteStartElement("note");

                                Writer.WriteStartElement("text");
                                Writer.WriteString(data);
                                Writer.WriteEndElement();

                                
                                    Writer.WriteStartElement("username");
                                    Writer.WriteString(Username);
                                    Writer.WriteEndElement();
                                
                                

                                Writer.WriteEndElement();
                            }
                            Writer.WriteEndElement();
                            break;
                        case NoteStructureVersion.RichTextVersion1:
                            //well, there isnt ever a conversion from a rich text documents to plain text
                            //to the user all thats left is big blocks of text.
                            //the username is gone forever.

                            //The question is whether to write any of this stuff back out or not...
                            if (data.Trim() == "")
                            {
                                //its blank just write it out and its done
                                Writer.WriteStartElement("note" + NoteNumber.ToString());
                                Writer.WriteEndElement();
                            }
                            else if (!data.Contains(NOTE_SEPARATOR))
                            {
                                //apparently they created the note while it was set to a different well known value, and then changed it
                                //to the authored format

                                Writer.WriteStartElement("note" + NoteNumber.ToString());

                                Writer.WriteStartElement("note");
                                Writer.WriteStartElement("text");
                                Writer.WriteString(data.Trim());
                                Writer.WriteEndElement();

                                
                                    Writer.WriteStartElement("username");
                                    Writer.WriteString(Username);
                                    Writer.WriteEndElement();
                                
                                
                                Writer.WriteEndElement();
                                Writer.WriteEndElement();
                                
                            }
                            else
                            {
                                //attempt to tokenize the entire note field to attempt to seperate the notes
                                //this may not be what the customer really wants, but its really what the customer should want.
                                Writer.WriteStartElement("note" + NoteNumber.ToString());

                                //a lock way to determine if a note has already been cleared, when we are mangling it up...
                                //1. user has no data in this note, and nothing is passed from before on the username line
                                //2. user has no data in this note, a username line is passed through because of the ^
                                //3. user has data, and no username, but, the data is displayed in the subsequent token...dammit.
                                string emptyNote = "";
                                // Text before the first separator is the user's own editable part;
                                // IndexOf greater than zero skips this when the separator starts
                                // the data. The minus one also drops the last character before the
                                // separator, normally the newline the reader put there.
                                if (data.IndexOf(NOTE_SEPARATOR) > 0)
                                    emptyNote = data.Substring(0, data.IndexOf(NOTE_SEPARATOR) - 1).Trim();

                                string[] dataTokens;
                                // Everything from the first separator on is the locked block that
                                // the reader built from other users' notes.
                                string dataString = data.Substring(data.IndexOf(NOTE_SEPARATOR));

                                // A caret is used as the split character below, so existing carets
                                // are parked as "@@@" first and restored after splitting; without
                                // this a caret in a note would cut it in two.
                                if (dataString.Contains("^"))
                                    dataString = dataString.Replace("^", "@@@");

                                dataString = dataString.Replace(NOTE_SEPARATOR, "^");

                                // Empty tokens are dropped, so the adjacent separators between
                                // blocks do not create empty notes.
                                dataTokens = dataString.Split(@"^".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);

                                foreach (string dataToken in dataTokens)
                                {
                                    //we ar ok until theres a made on note
                                    if (dataToken.Contains("wrote:"))
                                    {
                                        // sample format:
                                        //"<user name> wrote:\nTesting notes functionality by both using the officila notes seperators and username inputs,along with default data."
                                        //typical made on note:                                        
                                        string[] madeOnTokens = dataToken.Replace(" wrote:\n", "^").Split(@"^".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                                        // A token whose name or text is missing, or whose text
                                        // itself contains another " wrote:\n", is not written, so
                                        // that part of it is lost on save.
                                        if (madeOnTokens.Length == 2)
                                        {
                                            //now we need to safely and completely remove all indicative extra new lines that might confuse the parsing...     
                                            string dataNote = madeOnTokens[1].Replace("@@@", "^");                                            
                                            // Strips only trailing newlines, e.g. "abc\n\n"
                                            // becomes "abc", before the blank check, so a block
                                            // left holding only newlines is not kept.
                                            while (dataNote.Length > 0 && dataNote[dataNote.Length - 1].ToString() == "\n")
                                                dataNote = dataNote.Substring(0, dataNote.Length - 1);

                                            if (dataNote.Length > 0)
                                            {
                                                Writer.WriteStartElement("note");

                                                Writer.WriteStartElement("text");
                                                Writer.WriteString(dataNote.Trim());
                                                Writer.WriteEndElement();

                                                
                                                    Writer.WriteStartElement("username");
                                                    Writer.WriteString(madeOnTokens[0].Replace("@@@", "^").Trim());
                                                    Writer.WriteEndElement();
                                                
                                                
                                                Writer.WriteEndElement();
                                            }
                                        }
                                    }
                                    else
                                    {
                                        //user has data, and no username, but, the data is displayed in the subsequent token...dammit.
                                        emptyNote = emptyNote + "\n" + dataToken;
                                    }
                                }

                                // The user's own text is written last under the current username,
                                // after the other authors' notes kept in their order.
                                if (emptyNote.Trim().Length > 0)
                                {
                                    Writer.WriteStartElement("note");

                                    Writer.WriteStartElement("text");
                                    Writer.WriteString(emptyNote.Trim());
                                    Writer.WriteEndElement();

                                    
                                        Writer.WriteStartElement("username");
                                        Writer.WriteString(Username);
                                        Writer.WriteEndElement();
                                    

                                    Writer.WriteEndElement();
                                }

                                Writer.WriteEndElement();                                
                            }
                            break;
                            
                    }

                    break;
            }

        }
    #endregion


        #region public static bool DetermineNoteTextFromXML
        /// <summary>
        /// Based on the passed in data structure version for the note field, is responsible for determing and extracting the notes
        /// that are to be displayed in the section of that note field that the user is allowed to edit.
        /// 
        /// Additionaly the Notes managment structure for this note field will write back any data for the previous and future notes contained in the
        /// notes field data that the use is NOT allowed to set.
        /// 
        /// The PlainTextVersion1 will display all note text within this field as a single user editable block of text
        /// The RichTextVersion1 will seperate that data into seperate discrete blocks of text for each by User governed by the NOTE_SEPERATOR field
        /// This feature helps a user to see notes panels that are available, whether or not he or she is allowed to edit them.
        /// </summary>
        /// <param name="Data">XmlDocument</param>
        /// <param name="NoteNumber">int</param>
        /// <param name="NoteStructureCurrentVersion">NoteStructureVersion</param>
        /// <param name="NoteStructureConfigVersion">NoteStructureVersion</param>
        /// <param name="Username">string</param>
        public static void DetermineNoteTextFromXML(XmlDocument Data, int NoteNumber, NoteStructureVersion NoteStructureCurrentVersion, NoteStructureVersion NoteStructureConfigVersion, string Username, out string MainText, out string LastModifiedUserText, out string LastModifiedTimeText, out string LockedText, bool DiscreteFields)
        {
            //the first method this field needs is to determine the structure of the input data...

            // the data is composed in one of 3 general (note that only two are in current support)
            // 1. the NoteStructureVersion is NoToteStructureVersion.PlainTextVersion1 is composed of strictly information that pertains to the 
            //    Profiles note field by note field.
            // 2. the NoteStructureVersion is NoteStructureVersion.RichTextVersion1 is composed on multiple notes used in the fashion similar to that found
            //    in the document today, as a single field, containing multiple notes from prior usernames and todday
            //    where typicaly the most recent note is written first, and the oldest notes are the bottmost. This is 
            //    done so that the readibility of notes is improved when the field is displayed in a 
            //    textbox that is scrolled to the top of the box, as opposed to scrolling down to find the newest comments / notes.
            // 3. the other case (ie. NoteStructureVersion.none) is not supported at the time of this writing
            MainText = string.Empty;
            // All outputs start empty, so a missing document or missing noteN leaves every text
            // empty instead of unassigned.
            LastModifiedTimeText = string.Empty;
            LastModifiedUserText = string.Empty;
            LockedText = string.Empty;

            if (Data != null)
            {
                System.Xml.XmlNode n = Data.SelectSingleNode("notes/note" + NoteNumber.ToString());
                if (n != null)
                {
                    switch (NoteStructureConfigVersion)
                    {
                        case NoteStructureVersion.PlainText:
                        case NoteStructureVersion.PlainTextWithLastUpdated:
                            switch (NoteStructureCurrentVersion)
                            {
                                case NoteStructureVersion.PlainText:
                                case NoteStructureVersion.PlainTextWithLastUpdated:                                    
                                    MainText = n.InnerText;
                                    if (NoteStructureCurrentVersion == NoteStructureVersion.PlainTextWithLastUpdated)
                                    {
                                        // Attribute values are only read when the stored data
                                        // itself carries the last-updated form.
                                        XmlNode LastModifiedDate = n.Attributes["lastmodifieddatetime"];
                                        XmlNode LastModifiedUser = n.Attributes["lastmodifiedusername"];
                                        if (LastModifiedDate != null
                                            && !string.IsNullOrEmpty(LastModifiedDate.Value))
                                        {
                                            LastModifiedTimeText = LastModifiedDate.InnerText;
                                        }
                                        if (LastModifiedUser != null
                                            && !string.IsNullOrEmpty(LastModifiedUser.Value))
                                        {
                                            LastModifiedUserText = LastModifiedUser.InnerText;
                                        }
                                    }
                                    break;
                                case NoteStructureVersion.RichTextVersion1:
                                    //data pertains to the original note discription
                                    foreach (System.Xml.XmlNode cn in n.ChildNodes)
                                    {
                                        System.Xml.XmlNode Nt = cn.SelectSingleNode("text");
                                        if (Nt != null)
                                        {

                                            // Rich notes shown as plain text are joined with a
                                            // leading newline before each block, so the result
                                            // starts with "\n" and drops the author names.
                                            MainText += "\n" + Nt.InnerText;
                                        }
                                    }
                                    break;
                            }
                            break;
                        case NoteStructureVersion.RichTextVersion1:
                            switch (NoteStructureCurrentVersion)
                            {
                                case NoteStructureVersion.PlainText:
                                case NoteStructureVersion.PlainTextWithLastUpdated:
                                    //fake it to work...user doesnt know about locked notes
                                    MainText = n.InnerText;
                                    break;
                                case NoteStructureVersion.RichTextVersion1:
								{
									// Loop through this note and format each enty into Your Notes and Locked Notes
									string commonNote = " ";
									// Each child is expected to have both text and username; a
									// child missing either makes the dereference below throw.
									foreach (System.Xml.XmlNode cn in n.ChildNodes)
									{
										System.Xml.XmlNode Nt = cn.SelectSingleNode("text");
										System.Xml.XmlNode Nu = cn.SelectSingleNode("username");

										// There seem to be a lot of cases where '\n' and ' ' came from nowhere.
										if (Nu.InnerText.Trim() == Username)
										{
											if (commonNote == " ")
												commonNote = "";
											commonNote += Nt.InnerText;
										}
										else
										{
											// A newline goes between blocks, but not before the
											// first.
											string skip = string.IsNullOrEmpty(LockedText) ? string.Empty : "\n";            // First entry does not need skip
											string wrote = Nu.InnerText;                                    // Extra '\n' every other time
											// The " wrote:" header is what GenerateXMLForTextBox
											// later splits on to recover the author, so views that
											// save back must pass false here.
											if (!DiscreteFields)                                            // If Detail, need to add ' wrote' for Admin viewing
												wrote = wrote + " wrote:";
												
											LockedText = LockedText + skip + NOTE_SEPARATOR + "\n" +
												wrote + "\n" +
												Nt.InnerText;
										}
									}
									// A closing separator follows the last locked block, giving
									// "sep\nname wrote:\ntext\nsep".
									if (!string.IsNullOrEmpty(LockedText))
										LockedText = LockedText + "\n" + NOTE_SEPARATOR;
									// create the common notes string
									MainText = commonNote;
								}
                                    break;
                            }
                            break;
                    }
                }
            }
        }

        #endregion

        #region public static void PopulateTextBoxFromRichText
        /// <summary>
        /// Based on the passed in data structure version for the note field, is responsible for populating the rich edit text box control.
        /// </summary>
        /// <param name="Data">XmlDocument</param>
        /// <param name="rtBox">System.Windows.Forms.RichTextBox</param>
        /// <param name="NoteNumber">int</param>
        /// <param name="NoteStructureCurrentVersion">NoteStructureVersion</param>
        /// <param name="NoteStructureConfigVersion">NoteStructureVersion</param>
        /// <param name="Username">string</param>
        public static void PopulateTextBoxFromXML(
            XmlDocument Data,
            ref RichTextBox rtBox,
            int NoteNumber,
            NoteStructureVersion NoteStructureCurrentVersion,
			NoteStructureVersion NoteStructureConfigVersion,
            string Username,
            Label lastModifiedTimeLabel,
            Label lastModifiedUserLabel
            )
        {
            // Both labels are cleared first so values from a note shown earlier do not linger when
            // the new data has none; the labels must not be null.
            lastModifiedTimeLabel.Text = string.Empty;
            lastModifiedUserLabel.Text = string.Empty;

            if (rtBox != null)
            {
                string MainText;
                string LastModifiedTimeText;
                string LastModifiedUserText;
                string LockedText;


                // False asks for " wrote:" headers, which the save path needs to recover authors
                // from the box text.
                DetermineNoteTextFromXML(Data, NoteNumber, NoteStructureCurrentVersion, NoteStructureConfigVersion, Username, out MainText, out LastModifiedUserText, out LastModifiedTimeText, out LockedText, false);

                rtBox.Text = MainText;

                if (!string.IsNullOrEmpty(LastModifiedTimeText))
                {
                    lastModifiedTimeLabel.Text = LastModifiedTimeText;
                }
                if (!string.IsNullOrEmpty(LastModifiedUserText))
                {
                    lastModifiedUserLabel.Text = LastModifiedUserText;
                }

                //if we have any text left that is locked still, we need to put that at the bottom of the box, and protect it
                if (!string.IsNullOrEmpty(LockedText.Trim()))
                {
                    // Color set at the end of the text is applied to what AppendText adds next, so
                    // only the locked part shows in navy.
                    rtBox.SelectionColor = Color.Navy;
                    int return_string_start_pos = rtBox.Text.Length;
                    rtBox.AppendText("\n" + LockedText + "\n");
                    // The minus one leaves the trailing newline unprotected, so the user can still
                    // type after the locked block.
                    int return_string_length = rtBox.Text.Length - 1 - return_string_start_pos;

					// Turn on protection
                    rtBox.SelectionStart = return_string_start_pos;
                    rtBox.SelectionLength = return_string_length;
                    rtBox.SelectionProtected = true;
                    // Collapsing the selection to the start keeps the protected state from showing
                    // as the current selection.
                    rtBox.SelectionStart = 0;	// Keeps Protect from showing as enabled
                    rtBox.SelectionLength = 0;
                }
            }
        }

#endregion

        #region public static void SetNoteText(...)
        /// <summary>
        /// Applies a default client note to the box, wrapped in begin and end strings, by
        /// overwrite, prepend or append according to the structure.
        /// </summary>
        public static void SetNoteText(
            RichTextBox rtBox,
            string NoteToSet, 
            string BeginString, 
            string EndString,
            NoteStructureVersion StructureVersion, 
            ClientNoteDefaultingAction Action)
        {
            if (rtBox != null)
            {
                // An empty note adds nothing at all, so the wrapper strings are not left standing
                // alone.
                if (NoteToSet.Length == 0)
                {
                    BeginString = "";
                    EndString = "";
                }
                string actualText = BeginString + NoteToSet + EndString;

                switch (StructureVersion)
                {
                    case NoteStructureVersion.PlainText:
                    case NoteStructureVersion.PlainTextWithLastUpdated:                        
                        switch (Action)
                        {
                            case ClientNoteDefaultingAction.Overwrite:
                                rtBox.Text = actualText;
                                break;
                            case ClientNoteDefaultingAction.Prepend:                                
                                rtBox.Text = actualText + rtBox.Text;                                
                                break;
                            case ClientNoteDefaultingAction.Append:                                
                                rtBox.Text = rtBox.Text + actualText;                                
                                break;
                        }
                        break;
                    case NoteStructureVersion.RichTextVersion1:
                        //lets look to see if we have a common note already on this editbox, and whether we need to add it or not...
                        int commonNoteIndex = rtBox.Text.IndexOf(NOTE_SEPARATOR);
                        switch (Action)
                        {
                            case ClientNoteDefaultingAction.Overwrite:
                                // Drops only the editable text before the locked block, so
                                // overwriting never touches other users' notes.
                                if (commonNoteIndex < 0)
                                {
                                    rtBox.Text = actualText;
                                    break;
                                }
                                rtBox.Text = rtBox.Text.Remove(0, commonNoteIndex);
                                rtBox.Text = actualText + rtBox.Text;

								// Check_Note_1 Not protecting in cases where not previously protected

                                // need to add in the protect attributes for this text data
                                commonNoteIndex = rtBox.Text.IndexOf(NOTE_SEPARATOR);
                                rtBox.SelectionStart = commonNoteIndex;
                                rtBox.SelectionLength = rtBox.Text.Length - commonNoteIndex;
                                rtBox.SelectionColor = Color.MediumTurquoise;
                                rtBox.SelectionProtected = true;
								rtBox.SelectionStart = 0;	// Keeps Protect from showing as enabled
                                break;
                            case ClientNoteDefaultingAction.Prepend:
                                //rather but only on the top of the editable field of notes...
                                rtBox.Text = actualText + rtBox.Text;                                
                                break;
                            case ClientNoteDefaultingAction.Append:
                                //rather but right on the top of the protected area of the editable field of notes...
								{
									// Created a local string to build the return string for this function.
									if (commonNoteIndex < 0)
									{
										rtBox.Text = rtBox.Text + actualText;
										break;
									}
									string contents = rtBox.Text.Substring(0, commonNoteIndex);
									rtBox.Text = rtBox.Text.Remove(0, commonNoteIndex);
									rtBox.Text = contents + actualText + rtBox.Text;
								}
								// Check_Note_1 Not protecting in cases where not previously protected

                                // need to add in the protect attributes for this text data
                                commonNoteIndex = rtBox.Text.IndexOf(NOTE_SEPARATOR);
                                rtBox.SelectionStart = commonNoteIndex;
                                rtBox.SelectionLength = rtBox.Text.Length - commonNoteIndex;
                                rtBox.SelectionColor = Color.MediumTurquoise;
                                rtBox.SelectionProtected = true;
								rtBox.SelectionStart = 0;	// Keeps Protect from showing as enabled
                                break;
                        }
                        
                        break;
                }
            }
        }
        #endregion

        #region update notes

        /// <summary>
        /// Used to update a quotes notes disgarding everything except the main notes. Use this
        /// method when legacy notes exist in the XML and need to be removed.
        /// </summary>
        /// <param name="quote"></param>
        /// <param name="NoteStructure"></param>
        /// <param name="userName"></param>
        /// <param name="noteData"></param>
        public static void UpdateQuoteNotes(clsQuotation quote, NoteStructureVersion NoteStructure, string userName, List<NoteData> noteData)
        {
            // Rewrites the whole notes XML from noteData, so anything in the old XML not passed
            // in, such as older notes, is dropped.
            quote.Notes = GenerateNotes(quote.Notes, NoteStructure, userName, noteData, null);
        }

        /// <summary>
        /// Used to update a line item's notes. Makes use of the existing notes data format to determine if
        /// it needs to generate RichText or Plain text notes.
        /// </summary>
        /// <param name="lineItem">The line to generate notes for.</param>
        /// <param name="NoteStructure">The note structure setting for the project.</param>
        /// <param name="userName">The user to set on the rich text notes.</param>
        /// <param name="noteData">The note data collected from the profile.</param>
        /// <param name="AssessmentColumnsWithAssociatedNotes">The drop down selections with associated notes.
        /// Should remove columns where there is no value selected or there are no notes associated.</param>
        public static void UpdateLineNotes(clsLineItem lineItem, NoteStructureVersion NoteStructure, string userName, List<NoteData> noteData, List<AssessmentTQColumn> AssessmentColumnsWithAssociatedNotes)
        {
            lineItem.LINotes = GenerateNotes(lineItem.LINotes, NoteStructure, userName, noteData, AssessmentColumnsWithAssociatedNotes);
        }

        /// <summary>
        /// Reads only the structure version from the saved notes to pick the conversion; with no
        /// saved notes the current structure is Error, which GenerateXMLForTextBox treats like plain
        /// text under rich configuration.
        /// </summary>
        private static string GenerateNotes(string currentNotes, NoteStructureVersion NoteStructure, string userName, List<NoteData> noteData, List<AssessmentTQColumn> AssessmentColumnsWithAssociatedNotes)
        {
            NoteStructureVersion notesFormat = NoteStructureVersion.Error;

            if (!string.IsNullOrEmpty(currentNotes))
            {
                XmlDocument notes = new XmlDocument();
                // Saved notes that are not well-formed XML make LoadXml throw here.
                notes.LoadXml(currentNotes);
                notesFormat = GetDataStructure(notes);
            }
            
            return GenerateNotesXML(notesFormat, NoteStructure, userName, noteData, AssessmentColumnsWithAssociatedNotes);
        }

        #region Generate Notes helper methods
       
        public static string GenerateNotesXML(NoteStructureVersion CurrentNoteStructure, NoteStructureVersion ConfigNoteStructure, string UserName, IEnumerable<NoteData> NoteTextInfo, List<AssessmentTQColumn> AssessmentColumnsWithAssociatedNotes)
        {
            // write out the notes xml
            StringBuilder stringBuilder = new StringBuilder();
            // The writer runs over the StringBuilder, so the XML text is only complete after Flush
            // and Close.
            XmlWriter quoteWriter = XmlWriter.Create(stringBuilder, XmlSettingHelper.GetSettings());

            quoteWriter.WriteStartElement("notes");
            // The structure version goes first so readers can pick the format before reading any
            // note.
            NotesHelper.WriteNoteStructureString(ref quoteWriter, ConfigNoteStructure);

            // Write out AssessmentColumns with AssociatedNotes if this is a line item
            if (AssessmentColumnsWithAssociatedNotes != null
                && AssessmentColumnsWithAssociatedNotes.Count > 0)
            {
                quoteWriter.WriteStartElement("Columns");
                foreach (AssessmentTQColumn column in AssessmentColumnsWithAssociatedNotes)
                {
                    quoteWriter.WriteStartElement("Column");
                    // Empty ids, headers and a None special type are left out;
                    // GetAssessmentColumnsFromXML then keeps the defaults for the missing
                    // attributes.
                    if (column.ColumnID != Guid.Empty)
                    {
                        quoteWriter.WriteAttributeString("ID", column.ColumnID.ToString());
                    }
                    if (!string.IsNullOrEmpty(column.Header))
                    {
                        quoteWriter.WriteAttributeString("Name", column.Header);
                    }
                    if (column.SpecialColumnType != AssessmentTQSpecialColumnType.None)
                    {
                        quoteWriter.WriteAttributeString("Spec", Convert.ToInt32(column.SpecialColumnType).ToString());
                    }
                    quoteWriter.WriteEndElement();
                }
                quoteWriter.WriteEndElement();
            }


            foreach (NoteData noteData in NoteTextInfo)
            {
                // Note element numbers start at 1, so the first note type, 0, is stored as
                // "note1".
                int notesType = (int)noteData.Type + 1;
                GenerateXMLForTextBox(
                    ref quoteWriter,
                    CurrentNoteStructure,
                    ConfigNoteStructure,
                    noteData.Text,
                    UserName,
                    notesType,
                    noteData.LastModified,
                    noteData.LastModifiedUser);
            }

            quoteWriter.WriteEndElement();
            //write everything out if we hadnt wrote anything out previously before this
            quoteWriter.Flush();
            quoteWriter.Close();            
            return stringBuilder.ToString();
        }

        #region GetTextFromNotesField
        /// <summary>
        /// Parse out an XML Stream that has profile notes that the used will use in a Notes template
        /// </summary>
        /// <param name="notesXML"></param>
        /// <param name="notesFieldNumber"></param>
        /// <returns></returns>
        public static string GetTextFromNotesField(string notesXML, int notesFieldNumber)
        {
            XmlDocument notesDocument = null;

            if (!String.IsNullOrEmpty(notesXML))
            {
                notesDocument = new XmlDocument();
                notesDocument.LoadXml(notesXML);
            }
            return GetTextFromNotesField(notesDocument, notesFieldNumber);
        }
        /// <summary>
        /// Gets a field's text using the structure stored in the document itself, with no user
        /// split.
        /// </summary>
        public static string GetTextFromNotesField(System.Xml.XmlDocument notesXML, int notesFieldNumber)
        {
            //all contents will be appending to this string

            string returnString = string.Empty;
            if (notesXML != null)
            {
                //we just want to get the text from this structure, no matter what it is...
                System.Xml.XmlNode n = notesXML.SelectSingleNode("notes/note" + notesFieldNumber.ToString());
                if (n != null)
                {
                    NoteStructureVersion noteStucture = GetDataStructure(notesXML);
                    switch (noteStucture)
                    {
                        case NoteStructureVersion.PlainText:
                        case NoteStructureVersion.PlainTextWithLastUpdated:
                            returnString = n.InnerText;
                            break;
                        case NoteStructureVersion.RichTextVersion1:
                            //data pertains to the original note discription
                            foreach (System.Xml.XmlNode cn in n.ChildNodes)
                            {
                                System.Xml.XmlNode Nt = cn.SelectSingleNode("text");
                                if (Nt != null)
                                {
                                    // Rich blocks are joined with a leading newline, so the result
                                    // starts with "\n" when any block exists.
                                    returnString = returnString + "\n" + Nt.InnerText;
                                }
                            }
                            break;
                    }
                }
            }
            return returnString;
        }
        #endregion

        #region GetAssessmentColumnsFromXML
        /// <summary>
        /// Parse document to find columns indicated they have notes
        /// </summary>
        /// <param name="XMLDoc"></param>
        /// <returns></returns>
        public static List<AssessmentTQColumn> GetAssessmentColumnsFromXML(XmlDocument XMLDoc)
        {
            List<AssessmentTQColumn> listOfAssessmentTQColumnsWithNotesFound = new List<AssessmentTQColumn>();

            if (XMLDoc != null
                && XMLDoc.DocumentElement != null)
            {
                XmlNode columnsNode = XMLDoc.DocumentElement.SelectSingleNode("Columns");
                if (columnsNode != null)
                {
                    foreach (XmlNode node in columnsNode.ChildNodes)
                    {

                        // Only Column elements count, so whitespace and comment nodes are skipped.
                        if (node.NodeType == XmlNodeType.Element && node.Name == "Column")
                        {
                            AssessmentTQColumn newColumn = new AssessmentTQColumn();

                            foreach (XmlAttribute attribute in node.Attributes)
                            {
                                string attributeValue = attribute.Value;
                                switch (attribute.Name)
                                {
                                    case "ID":
                                        // A malformed ID or Spec value throws here instead of
                                        // being skipped.
                                        newColumn.ColumnID = new Guid(attributeValue);
                                        break;
                                    case "Name":
                                        newColumn.Header = attributeValue;
                                        break;
                                    case "Spec":
                                        newColumn.SpecialColumnType = (AssessmentTQSpecialColumnType)Convert.ToInt32(attributeValue);
                                        break;
                                }
                            }

                            listOfAssessmentTQColumnsWithNotesFound.Add(newColumn);
                        }
                    }
                }
            }

            return listOfAssessmentTQColumnsWithNotesFound;
        }
        #endregion

        #endregion

        /// <summary>
        /// One note field's text plus its last-modified details and the type that picks its field
        /// number.
        /// </summary>
        public class NoteData
        {
            public NoteData(string text, string lastModified, string lastModifiedUser, NoteTypes type)
            {
                this.Text = text;
                this.LastModified = lastModified;
                this.LastModifiedUser = lastModifiedUser;
                this.Type = type;
            }

            public string Text { get; set; }
            public string LastModified { get; set; }
            public string LastModifiedUser { get; set; }
            public NoteTypes Type { get; set; }
        }
    #endregion
    }
}

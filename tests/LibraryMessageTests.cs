/*
 * Checks the message catalog: a number looks up a text whose placeholders take the given
 * parameters, the inline form puts the number and a colon in front, and the number's first letter
 * picks the kind of title.
 */
using System;
using CaltaTor.MicomTool.Update.Messaging;
using Xunit;

namespace CaltaTor.MicomTool.Update.Tests
{
    public class LibraryMessageTests
    {
        [Fact]
        public void AMessageIsFoundByItsNumberAndFilledWithItsParameters()
        {
            string number = LibraryMessageNumbers.FileModifyException;
            Assert.Equal("The file \"a.xml\" cannot be written.", LibraryMessage.GetMessageBody(number, "a.xml"));
            Assert.Equal(number + ":The file \"a.xml\" cannot be written.", LibraryMessage.GetInlineMessage(number, "a.xml"));
            // An unknown number, and fewer parameters than the text needs, both throw
            // ArgumentException instead of giving a partial text.
            Assert.Throws<ArgumentException>(() => LibraryMessage.GetMessageBody("E9999"));
            Assert.Throws<ArgumentException>(() => LibraryMessage.GetMessageBody(LibraryMessageNumbers.FileReadExceptionFailedToLaunch, "only one"));
        }

        [Fact]
        public void TheFirstLetterOfTheNumberPicksTheTitle()
        {
            Assert.Equal("Error (" + LibraryMessageNumbers.MultipleExecution + ")", LibraryMessage.GetMessageTitle(LibraryMessageNumbers.MultipleExecution));
            Assert.StartsWith("Question", LibraryMessage.GetMessageTitle(LibraryMessageNumbers.HistoryConfirmDelete));
            Assert.StartsWith("Warning", LibraryMessage.GetMessageTitle(LibraryMessageNumbers.InstallAborted));
            Assert.StartsWith("Information", LibraryMessage.GetMessageTitle(LibraryMessageNumbers.ResultRequireWindowsRestart));
            // A number that starts with none of the known letters, here a lower-case one, comes
            // back unchanged as its own title.
            Assert.Equal("e100", LibraryMessage.GetMessageTitle("e100"));
        }
    }
}

/*
 * Merges PDF streams into one byte array and extracts page text from content.
 */
using System.Collections.Generic;
using System.IO;

namespace Velvetro.Framework.Files;

public interface IPdfService
{
    byte[] Merge(IList<Stream> sourceFileStreams);

    IList<string> GetTextFromPage(byte[] content);
}

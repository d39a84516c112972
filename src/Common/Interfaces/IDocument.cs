using System;
using System.Collections.Generic;

namespace Docu_Generator.Common.Interfaces
{
    /// <summary>
    /// A document opened from a template (or blank), that screenshots are placed in and that is
    /// saved as the result.
    /// </summary>
    public interface IDocument : IDisposable
    {
        /// <summary>
        /// Finds the template's table for the screenshots and sets the position of its next row.
        /// </summary>
        bool GetTable(ref TableInsertPosition position);

        bool ContainsText(string text);

        bool IsWriteProtected();

        /// <summary>
        /// Adds a row with the picture and the lines at the position and moves the position on.
        /// </summary>
        void AddToTable(ref TableInsertPosition position, string picturePath, IList<string> lines);

        /// <summary>
        /// Adds the picture and the lines just before the text, or at the end when it is null.
        /// </summary>
        void Add(string picturePath, IList<string> lines, string beforeText);

        void ReplaceText(string text, string replacement);

        void Save(string path);
    }
}

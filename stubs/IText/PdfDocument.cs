// Stands in for PdfReader, PdfWriter and PdfDocument of iText 7's iText.Kernel.Pdf: a document opened on a
// reader and a writer is written out again, page by page, when it is closed. PdfPig reads the source
// leniently (damaged cross-reference tables and streams are read as far as they go) and writes the copy.
using System;
using System.IO;
using UglyToad.PdfPig;
using UglyToad.PdfPig.Writer;

namespace iText.Kernel.Pdf
{
    public class PdfReader : IDisposable
    {
        internal string Path { get; }
        internal bool UnethicalReading { get; private set; }

        public PdfReader(string filename)
        {
            if (!File.Exists(filename))
                throw new FileNotFoundException("The PDF to read is not there.", filename);
            Path = filename;
        }

        /// <summary>
        /// Reads the document even where its owner password would forbid copying it.
        /// </summary>
        public PdfReader SetUnethicalReading(bool unethicalReading)
        {
            UnethicalReading = unethicalReading;
            return this;
        }

        public void Dispose()
        {
        }
    }

    public class PdfWriter : IDisposable
    {
        internal string Path { get; }

        public PdfWriter(string filename)
        {
            Path = filename;
        }

        public void Dispose()
        {
        }
    }

    public class PdfDocument
    {
        private readonly PdfReader reader;
        private readonly PdfWriter writer;
        private bool closed;

        public PdfDocument(PdfReader reader, PdfWriter writer)
        {
            this.reader = reader ?? throw new ArgumentNullException(nameof(reader));
            this.writer = writer ?? throw new ArgumentNullException(nameof(writer));
        }

        /// <summary>
        /// Writes the reader's pages to the writer's file.
        /// </summary>
        public void Close()
        {
            if (closed)
                return;
            closed = true;
            using var source = UglyToad.PdfPig.PdfDocument.Open(reader.Path, new ParsingOptions { UseLenientParsing = true, SkipMissingFonts = true });
            var builder = new PdfDocumentBuilder();
            for (int page = 1; page <= source.NumberOfPages; page++)
                builder.AddPage(source, page);
            File.WriteAllBytes(writer.Path, builder.Build());
        }
    }
}

// Stands in for iText.Kernel.Pdf (iText 7 kernel): a document read from one file and written anew to another, which
// rebuilds its structure. The pages are copied with PDFsharp.
using PdfSharp.Pdf.IO;

namespace iText.Kernel.Pdf
{
    public class PdfReader : IDisposable
    {
        public PdfReader(string filename)
        {
            Filename = filename;
        }

        public string Filename { get; }

        public bool UnethicalReading { get; private set; }

        /// <summary>
        /// Reads the document even where its owner password forbids changes.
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
        public PdfWriter(string filename)
        {
            Filename = filename;
        }

        public string Filename { get; }

        public void Dispose()
        {
        }
    }

    public class PdfDocument
    {
        private readonly PdfReader reader;
        private readonly PdfWriter writer;

        public PdfDocument(PdfReader reader, PdfWriter writer)
        {
            this.reader = reader;
            this.writer = writer;
        }

        /// <summary>
        /// Writes every page of the read document to the writer's file.
        /// </summary>
        public void Close()
        {
            using var source = PdfSharp.Pdf.IO.PdfReader.Open(reader.Filename, PdfDocumentOpenMode.Import);
            using var target = new PdfSharp.Pdf.PdfDocument();
            foreach (var page in source.Pages)
                target.AddPage(page);
            target.Save(writer.Filename);
        }
    }
}

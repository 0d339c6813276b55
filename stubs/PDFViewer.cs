// Stand-in for Paroxe's PDF renderer component: it keeps the document it is given and logs its size.
using UnityEngine;

namespace Paroxe.PdfRenderer
{
    public class PDFViewer : MonoBehaviour
    {
        public byte[] Document { get; private set; }

        public void LoadDocumentWithBuffer(byte[] buffer, string password, int pageIndex)
        {
            Document = buffer;
            Debug.Log($"PDFViewer: document of {buffer.Length} bytes, page {pageIndex}");
        }
    }
}

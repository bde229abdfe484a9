using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using iTextSharp.text;

namespace ImpressaoNaoFiscal.ModoGrafico_PDF
{
    /// <summary>
    /// Membros do iTextSharp 5 que o código usa e que o iTextSharp.LGPLv2.Core (porte do 4.1.6) não tem.
    /// </summary>
    public static class ExtensoesITextSharp
    {
        extension(BaseColor)
        {
            public static BaseColor WHITE => BaseColor.White;
        }

        extension(iTextSharp.text.Image)
        {
            /// <summary>
            /// A imagem vai ao PDF como PNG, com o fundo transparente na cor informada.
            /// </summary>
            public static iTextSharp.text.Image GetInstance(System.Drawing.Image imagem, BaseColor cor)
            {
                using (Bitmap fundo = new Bitmap(imagem.Width, imagem.Height, PixelFormat.Format24bppRgb))
                using (MemoryStream png = new MemoryStream())
                {
                    using (Graphics g = Graphics.FromImage(fundo))
                    {
                        g.Clear(Color.FromArgb(cor.R, cor.G, cor.B));
                        g.DrawImage(imagem, 0, 0, imagem.Width, imagem.Height);
                    }
                    fundo.Save(png, ImageFormat.Png);
                    return iTextSharp.text.Image.GetInstance(png.ToArray());
                }
            }
        }
    }
}

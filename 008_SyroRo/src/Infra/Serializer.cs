using System;
using System.IO;

namespace SyroRo.Infra
{
    /// <summary>
    /// Classe responsável por serializar um objeto para arquivo e desserializar um arquivo para objeto.
    /// </summary>
    public class Serializer<T>
    {
        /// <summary>
        /// Método responsável por serializar um objeto.
        /// </summary>
        /// <param name="obj">Objeto a ser serializado.</param>
        /// <param name="fileName">Caminho do arquivo onde o objeto será serializado.</param>
        public void serialize(T obj, string fileName)
        {
            try
            {
                if (File.Exists(fileName + "_old"))
                    File.Delete(fileName + "_old");

                if (File.Exists(fileName))
                    File.Move(fileName, fileName + "_old");

                var serializer = new System.Xml.Serialization.XmlSerializer(typeof (T));
                Stream stream = new FileStream(fileName, FileMode.Create, FileAccess.Write);

                serializer.Serialize(stream, obj);
                stream.Close();

                if (File.Exists(fileName + "_old"))
                    File.Delete(fileName + "_old");

            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Método responsável por desserializar um objeto.
        /// </summary>
        /// <param name="fileName">Caminho do arquivo de onde o objeto será desserializado.</param>
        /// <returns></returns>
        public T deserialize(string fileName)
        {
            T result;
            result = default(T);
            try
            {
                if (File.Exists(fileName))
                {
                    var xs = new System.Xml.Serialization.XmlSerializer(typeof (T));
                    Stream stream = new FileStream(fileName, FileMode.Open, FileAccess.Read);
                    result = (T) xs.Deserialize(stream);
                    stream.Close();
                }
                else
                {
                    if (File.Exists(fileName + "_old"))
                    {
                        File.Move(fileName + "_old",fileName );
                        result = deserialize(fileName);
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }

            return result;
        }
    }
}

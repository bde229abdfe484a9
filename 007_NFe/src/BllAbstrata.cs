namespace Nfe
{
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Base das classes de negócio: guarda as mensagens de erro das operações
    /// </summary>
    public abstract class BllAbstrata
    {
        /// <summary>
        /// Errors pile up for the object's lifetime and are never cleared, so a later success
        /// leaves earlier messages in place.
        /// </summary>
        private List<string> mensagensErro = new List<string>();

        /// <summary>
        /// Registra um erro e, se houver, a solução sugerida ou o detalhe do erro
        /// </summary>
        protected void AdicionarErro(string mensagemErro, string solucaoSugerida = null)
        {
            if (string.IsNullOrWhiteSpace(solucaoSugerida))
            {
                this.mensagensErro.Add(mensagemErro);
            }
            else
            {
                this.mensagensErro.Add(mensagemErro + " - " + solucaoSugerida);
            }
        }

        /// <summary>
        /// Returns false and leaves mensagemErro untouched when nothing was recorded.
        /// </summary>
        public bool ObterUltimoErro(ref string mensagemErro)
        {
            if (this.mensagensErro.Count == 0)
            {
                return false;
            }

            mensagemErro = this.mensagensErro.Last();
            return true;
        }
    }
}

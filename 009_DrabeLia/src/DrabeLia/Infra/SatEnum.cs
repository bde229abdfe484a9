namespace DrabeLia.Infra
{
    public enum SatFabricante : int
    {
        /// <summary>Funcão padrão da DLL</summary>
        Padrao = 0,
        /// <summary>Bematech</summary>
        Bematech = 1,
        /// <summary>Dimep</summary>
        Dimep = 2,
        /// <summary>Elgin</summary>
        Elgin = 3,
        /// <summary>Gertec</summary>
        Gertec = 4,
        /// <summary>Sweda</summary>
        Sweda = 5,
        /// <summary>Tanca</summary>
        Tanca = 6,
        /// <summary>Daruma</summary>
        Daruma = 7,
        /// <summary>CS Care</summary>
        CsCare = 8,
        /// <summary>Control iD</summary>
        ControlId = 9,
    }

    public enum SatRetornoEnum : int
    {
        /// <summary >Retorno inválido</summary>
        RetornoInvalido = -2147483648,
        /// <summary>TimeOut</summary>
        Timeout = -2147483647,
        /// <summary>Ativar o SAT</summary>
        AtivarSat = 4,
        /// <summary>Comunicar o certificado emitido pela ICP Brasil</summary>
        ComunicarCertificadoICPBRASIl = 5,
        /// <summary>Enviar dados de venda (CF-e-SAT)</summary>
        EnviarDadosVenda = 6,
        /// <summary>Solicitar o cancelamento de uma venda (CF-e-SAT)</summary>
        CancelarUltimaVenda = 7,
        /// <summary>Consultar um SAT específico</summary>
        ConsultarSat = 8,
        /// <summary>Verificar qualidade da comunicação com a SEFAZ</summary>
        TesteFimAFim = 9,
        /// <summary>Consultar o status operacional do equipamento SAT</summary>
        ConsultarStatusOperacional = 10,
        /// <summary>Consultar o retorno de um número de sessão</summary>
        ConsultarNumeroSessao = 11,
        /// <summary>Configurar IP, Máscara, Gateway, DNS e Proxy</summary>
        ConfigurarInterfaceRede = 12,
        /// <summary>Registrar o aplicativo comercial</summary>
        AssociarAssinatura = 13,
        /// <summary>Atualizar o software do SAT</summary>
        AtualizarSoftwareSat = 14,
        /// <summary>Obtém o log de software do SAT</summary>
        ExtrairLogs = 15,
        /// <summary>Bloquear o SAT</summary>
        BloquearSat = 16,
        /// <summary>Desbloquear o SAT</summary>
        DesbloquearSat = 17,
        /// <summary>Trocar o código de ativação do SAT</summary>
        TrocarCodigoDeAtivacao = 18
    }

    public enum SatStatusRede : int
    {
        /// <summary>Conectado com SEFAZ</summary>
        Conectado = 0,
        /// <summary>Não conectado com SEFAZ</summary>
        Nao_Conectado = 1
    }

    public enum SatTipoLan : int
    {
        /// <summary>Dynamic Host Configuration Protocol</summary>
        DHCP = 0,
        /// <summary>Point-to-Point Protocol over Ethernet</summary>
        PPPoe = 1,
        /// <summary>IPFIX</summary>
        IPFIX = 2
    }
}

namespace Enterprise.Tests.Sat
{
    /// <summary>
    /// CF-e de venda e de cancelamento como o SAT os devolve (campos do AC e do SAT), e as respostas da DLL que os trazem.
    /// </summary>
    public static class CFeSat
    {
        public const string Chave = "CFe35240108723218000186599000040190000241234567";

        public static readonly string AssinaturaQrCode = new string('Q', 344);

        public static readonly string Venda =
            "<CFe><infCFe Id=\"" + Chave + "\" versao=\"0.07\" versaoDadosEnt=\"0.07\" versaoSB=\"010000\">" +
            "<ide><cUF>35</cUF><cNF>123456</cNF><mod>59</mod><nserieSAT>900004019</nserieSAT><nCFe>000024</nCFe>" +
            "<dEmi>20240115</dEmi><hEmi>103000</hEmi><cDV>7</cDV><tpAmb>2</tpAmb><CNPJ>16716114000172</CNPJ>" +
            "<signAC>SGR-SAT SISTEMA DE GESTAO E RETAGUARDA DO SAT</signAC><assinaturaQRCODE>" + AssinaturaQrCode +
            "</assinaturaQRCODE><numeroCaixa>001</numeroCaixa></ide>" +
            "<emit><CNPJ>08723218000186</CNPJ><xNome>EMPRESA TESTE</xNome><enderEmit><xLgr>RUA A</xLgr><nro>1</nro>" +
            "<xBairro>CENTRO</xBairro><xMun>SAO PAULO</xMun><CEP>01001000</CEP></enderEmit><IE>149626224113</IE>" +
            "<cRegTrib>3</cRegTrib><indRatISSQN>N</indRatISSQN></emit>" +
            "<dest><CPF>12345678909</CPF></dest>" +
            "<det nItem=\"1\"><prod><cProd>1</cProd><xProd>ARROZ</xProd><CFOP>5102</CFOP><uCom>UN</uCom><qCom>1.0000</qCom>" +
            "<vUnCom>15.00</vUnCom><vProd>15.00</vProd><indRegra>A</indRegra><vItem>15.00</vItem></prod>" +
            "<imposto><ICMS><ICMS40><Orig>0</Orig><CST>40</CST></ICMS40></ICMS><PIS><PISNT><CST>04</CST></PISNT></PIS>" +
            "<COFINS><COFINSNT><CST>04</CST></COFINSNT></COFINS></imposto></det>" +
            "<total><ICMSTot><vICMS>0.00</vICMS><vProd>15.00</vProd><vDesc>0.00</vDesc><vPIS>0.00</vPIS><vCOFINS>0.00</vCOFINS>" +
            "<vPISST>0.00</vPISST><vCOFINSST>0.00</vCOFINSST><vOutro>0.00</vOutro></ICMSTot><vCFe>14.00</vCFe>" +
            "<DescAcrEntr><vDescSubtot>1.00</vDescSubtot></DescAcrEntr></total>" +
            "<pgto><MP><cMP>01</cMP><vMP>14.00</vMP></MP><vTroco>0.00</vTroco></pgto></infCFe></CFe>";

        public static readonly string Cancelamento =
            "<CFeCanc><infCFe Id=\"CFe35240108723218000186599000040190000251234561\" versao=\"0.07\" chCanc=\"" + Chave + "\">" +
            "<dEmi>20240115</dEmi><hEmi>103500</hEmi><ide><cUF>35</cUF><cNF>654321</cNF><mod>59</mod><nserieSAT>900004019</nserieSAT>" +
            "<nCFe>000025</nCFe><dEmi>20240115</dEmi><hEmi>103500</hEmi><cDV>1</cDV><CNPJ>16716114000172</CNPJ>" +
            "<signAC>SGR-SAT SISTEMA DE GESTAO E RETAGUARDA DO SAT</signAC><assinaturaQRCODE>" + AssinaturaQrCode +
            "</assinaturaQRCODE><numeroCaixa>001</numeroCaixa></ide><emit><CNPJ>08723218000186</CNPJ></emit><dest/>" +
            "<total><vCFe>14.00</vCFe></total></infCFe></CFeCanc>";

        /// <summary>Resposta de sucesso (12 campos) de EnviarDadosVenda (06000) ou CancelarUltimaVenda (07000)</summary>
        public static string RespostaSucesso(int sessao, string codigo, string xml, string chave)
        {
            return string.Format("{0}|{1}|0000|Emitido com sucesso|||{2}|20240115103000|{3}|14.00|12345678909|{4}",
                sessao, codigo, DllSatTeste.Base64(xml), chave, AssinaturaQrCode);
        }
    }
}

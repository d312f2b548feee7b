using System;

namespace SeldaDor
{
    /// <summary>
    /// Codificação da chave do web service (appSettings 'codempresa' / 'chavecripto', conferida na
    /// partida em Program.Main). O algoritmo da chave não faz parte deste código: nenhuma chave é
    /// aceita, e com 'webservice' configurado a partida é recusada.
    /// </summary>
    public static class Cripto
    {
        public static string Codificar(string texto)
        {
            throw new NotSupportedException("Parâmetro 'chavecripto' não pode ser verificado nesta instalação");
        }
    }
}

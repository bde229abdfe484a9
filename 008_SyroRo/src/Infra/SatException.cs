/*
 * Exception that carries an integer session number alongside its message and an optional inner
 * exception.
 */
using System;

namespace SyroRo.Infra
{
	public class SatException : Exception
	{
		public int NumeroSessao { get; private set; }

		public SatException(int numeroSessao, string message, Exception innerException = null) : base(message, innerException) { NumeroSessao = numeroSessao; }
	}
}

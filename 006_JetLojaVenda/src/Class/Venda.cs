/*
 * Models the lines of a sale. Each ItemVenda loads a product record (by code, by scale barcode, or
 * from a given object), keeps quantity, unit price, discount and surcharge in step with its
 * subTotal, and derives tax data (ICMS, ISS, PIS, COFINS, CFOP, NCM, CEST) from the product record
 * and the sale's defaults. Every price-affecting setter ends in RecalcularSubTotal, which nets
 * surcharge against discount, recomputes the percentages, enforces the maximum discount through a
 * dialog, and asks the owning boVenda to recompute its total when the subtotal changed.
 * ItemPagamento holds one payment line; setting its paid value makes the owning sale recompute its
 * paid total.
 */
using JalbeRix;
using Microsoft.VisualBasic;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using NtClass;
using NtClass.Code;
using ntClass.Extensions;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using static JalbeRix.DAL.daoFormasPgto;
using JetLojaVenda.Class.TEF;
using DAL = JalbeRix.DAL;
using Orcamento = JalbeRix.Orcamento;

namespace JetLojaVenda.Class
{
	public partial class boVenda : INotifyPropertyChanged
	{
		#region Venda Xml

		/// <summary>
		/// One sale line. The Venda field links back to the owning sale, so price changes can push
		/// a new total. ItemOrcamento is set when the line comes from a quote, which changes unit
		/// lookup and wholesale repricing.
		/// </summary>
		public class ItemVenda
		{
			private string codbar;
			private string descricao;
			private decimal qtd;
			private string siglaUnidadeMedida;
			private decimal valorUnitario;
			private decimal desconto;
			/// <summary>
			/// Changed only through setDescontoRateio; RecalcularSubTotal subtracts it from the
			/// subtotal together with desconto and counts it in descontoPorcentagem.
			/// </summary>
			private decimal descontoRateio;
			private decimal descontoPorcentagem;
			private decimal acrescimo;
			private decimal acrescimoPorcentagem;
			private Funcionario vendedor;
			private string cest;
			public boVenda Venda;
			public Orcamento.BaseOrcamento.itensOrc ItemOrcamento;
			private Imposto icms;
			private Imposto iss;
			private ImpostoPisCofins pis;
			private ImpostoPisCofins cofins;

			/// <summary>
			/// Public backing field of NumeroItem; writing either one changes the same value.
			/// </summary>
			public int numeroItemSat = 0;

			public int NumeroItem
			{
				get => numeroItemSat;
				set
				{
					numeroItemSat = value;
				}
			}

			public string Codbar
			{
				get => codbar;
				set
				{
					// value must not be null, since Trim is called on it. Characters outside the
					// allowed set are dropped by RemoveCaracteresInvalidos.
					codbar = RemoveCaracteresInvalidos(value.Trim());
				}
			}

			public bool DescricaoEdit { get; set; } = false;

			public string Descricao
			{
				get => descricao;
				set
				{
					this.descricao = value.Trim();

					// A "<alterar>" tag anywhere in the text, in any letter case, marks the
					// description as editable and is removed. Otherwise the flag is copied from
					// the product. The flag is never reset here; Initialize clears it before
					// assigning.
					if (descricao.ToLower().Contains("<alterar>"))
					{
						// Nine is the length of "<alterar>". The tag is cut from the original text
						// so that its casing matches and Replace finds it. For example, "Bolo
						// <ALTERAR>" becomes "Bolo ".
						string tag = this.descricao.Substring(this.descricao.ToLower().IndexOf("<alterar>"), 9);
						this.descricao = this.descricao.Replace(tag, "");
						this.DescricaoEdit = true;
					}
					else if (ItemCadastro != null && ItemCadastro.Mercadoria != null)
					{
						if (this.ItemCadastro.Mercadoria.descricaoEdit == true)
							this.DescricaoEdit = true;
					}

					descricao = this.RemoveCaracteresInvalidos(descricao);

					// The limit applies after cleaning, so it counts only the characters that are
					// kept.
					if (descricao.Length > 120)
						descricao = descricao.Substring(0, 120);
				}
			}
			public string CodServico { get; set; }

			public decimal Qtd
			{
				// The stored value is raw; rounding to the unit's decimal places happens on every
				// read.
				get => decimal.Round(qtd, Qtd_CasasDecimais);
				set
				{
					qtd = value;
					RecalcularSubTotal();
				}
			}

			/// <summary>
			/// The quote line's unit wins over the product's unit, and "UN" is the fallback when
			/// neither is filled.
			/// </summary>
			public string SiglaUnidadeMedida
			{
				get
				{
					if (ItemOrcamento != null)
					{
						if (!string.IsNullOrWhiteSpace(ItemOrcamento.SiglaUnidade))
							return ItemOrcamento.SiglaUnidade;
					}

					if (ItemCadastro != null)
					{
						if (ItemCadastro.Mercadoria != null)
						{
							if (!string.IsNullOrWhiteSpace(ItemCadastro.Mercadoria.sigla_unidade))
								return ItemCadastro.Mercadoria.sigla_unidade;
						}
					}
					return "UN";
				}
			}

			public decimal ValorUnitario
			{
				// Rounded on read to ValorUnitario_CasasDecimais, which is never below 2.
				get => decimal.Round(valorUnitario, ValorUnitario_CasasDecimais);
				set
				{
					valorUnitario = value;
					RecalcularSubTotal();
				}
			}

			public decimal Desconto
			{
				get => desconto;
				set
				{
					// Setting the same value does nothing. Raising the discount clears any earlier
					// authorization, so RecalcularSubTotal checks the limit again; lowering it
					// keeps the authorization.
					if (desconto == value) return;
					if (desconto < value)
						AutorizouDescontoAcimaPermitido = false;

					desconto = value;
					RecalcularSubTotal();
				}
			}

			public bool AutorizouDescontoAcimaPermitido { get; set; } = false;

			public decimal DescontoRateio
			{
				get => descontoRateio;
			}

			/// <summary>
			/// Returns true when the value is unchanged. Otherwise it returns RecalcularSubTotal's
			/// result, which is false when a discount above the limit was not authorized.
			/// </summary>
			public bool setDescontoRateio(decimal value)
			{
				if (descontoRateio == value) return true;

				if (descontoRateio < value)
					AutorizouDescontoAcimaPermitido = false;

				descontoRateio = value;
				return RecalcularSubTotal();
			}

			/// <summary>
			/// Turns a percentage into an absolute discount based on subTotal + desconto, the
			/// subtotal before the current discount. Example: subTotal 90 with desconto 10 at 5%
			/// gives 100 × 0.05 = 5, then 4.997 after the nudge, rounded to 5.00.
			/// </summary>
			public decimal DescontoPorcentagem
			{
				get => descontoPorcentagem;
				set
				{
					if (descontoPorcentagem == value) return;

					decimal passaDesconto;
					if (value == 0m)
						passaDesconto = 0m;
					else
					{
						float descontoCalculo = (float)((subTotal + desconto) * (value / 100));
						//O valor que vem da balança as vezes tem uma casa decimal que atrapalha o arredondamento. Ex.: 660.32
						//Essa sequencia de código arredonda o valor para 660.05, arredondando corretamente
						descontoCalculo = descontoCalculo - 0.003F;
						passaDesconto = decimal.Round(Convert.ToDecimal(descontoCalculo), 2);
					}

					// The same authorization reset as in Desconto, applied to the computed amount.
					if (desconto < passaDesconto)
						AutorizouDescontoAcimaPermitido = false;

					desconto = passaDesconto;
					RecalcularSubTotal();

					// RecalcularSubTotal may net the discount against a surcharge, or reset it
					// when authorization is refused. The requested percentage is kept only if the
					// discount survived unchanged; otherwise the recomputed percentage stays.
					if (desconto == passaDesconto)
						descontoPorcentagem = value;
				}
			}

			public decimal Acrescimo
			{
				get => acrescimo;
				set
				{
					if (acrescimo == value) return;

					acrescimo = value;
					RecalcularSubTotal();
				}
			}

			/// <summary>
			/// Plain storage: RecalcularSubTotal does not read it, so it has no effect on subTotal.
			/// </summary>
			public decimal AcrescimoRateio { get; set; }

			/// <summary>
			/// The base is subTotal minus the current surcharge. Example: subTotal 105 with
			/// acrescimo 5 at 10% gives 100 × 0.10 = 10.00.
			/// </summary>
			public decimal AcrescimoPorcentagem
			{
				get => acrescimoPorcentagem;
				set
				{
					if (acrescimoPorcentagem == value) return;

					decimal passaAcrescimo;

					if (value == 0m)
						passaAcrescimo = 0m;
					else
						passaAcrescimo = decimal.Round((subTotal - acrescimo) * (value / 100), 2);

					acrescimo = passaAcrescimo;
					RecalcularSubTotal();
					if (acrescimo == passaAcrescimo)
						acrescimoPorcentagem = value;
				}
			}

			public NtClass.Code.Util.TipoCalculo TipoDoCalculo
			{
				get
				{
					// Reads ItemCadastro.Mercadoria with no null check, so a product must be
					// loaded before any recalculation.
					if (!string.IsNullOrEmpty(ItemCadastro.Mercadoria.Cod_ANP_SIMP))
						return NtClass.Code.Util.TipoCalculo.Financeiro;
					else
						return NtClass.Code.Util.TipoCalculo.Normal;
				}
			}

			/// <summary>
			/// Normally written only by RecalcularSubTotal, which compares against it to decide
			/// whether the sale total must be refreshed.
			/// </summary>
			public decimal subTotal { get; set; }

			public Funcionario Vendedor => vendedor;

			/// <summary>
			/// A code of 0 or less clears the seller. The same code as the current seller is a
			/// no-op. Otherwise the first matching employee, or null, goes to the other overload.
			/// </summary>
			public bool setVendedor(int cod_vendedor, bool jaAutorizouDesconto = false)
			{
				if (cod_vendedor <= 0)
				{
					vendedor = null;
					AutorizouDescontoAcimaPermitido = jaAutorizouDesconto;

					return true;
				}

				if (vendedor != null)
				{
					if (vendedor.Id_Funcionario == cod_vendedor) return true;
				}

				return setVendedor(DAL.daoRetaguarda.Funcionarios.BuscaPorCodigo(cod_vendedor).FirstOrDefault(), jaAutorizouDesconto);
			}

			/// <summary>
			/// The seller's Max_Desconto can change the allowed discount, so the authorization flag
			/// is reset from jaAutorizouDesconto and the subtotal is rechecked.
			/// </summary>
			public bool setVendedor(Funcionario value, bool jaAutorizouDesconto = false)
			{
				if (value == null && vendedor == null) return true;
				if (value != null && vendedor != null)
					if (value.Id_Funcionario == vendedor.Id_Funcionario) return true;

				AutorizouDescontoAcimaPermitido = jaAutorizouDesconto;
				vendedor = value;

				// A kit head has a positive Kit. Lines whose Kit is its negative are its
				// components, and they receive the same seller.
				if (kit > 0 && Venda != null)
				{
					//Atualiza vendedor nos componentes do kit
					foreach (ItemVenda kitItem in this.Venda.ListaItens)
					{
						if (kitItem.Kit == (this.Kit * -1))
							kitItem.setVendedor(value);
					}
				}

				return RecalcularSubTotal();
			}


			private string obs = "";
			public string Obs
			{
				get => obs;
				set
				{
					obs = value;
				}
			}


			public string Ncm
			{
				get
				{
					// An empty result means no usable NCM. Service items (tipo_merc 9) with no
					// class get "99".
					if (ItemCadastro == null) return "";
					if (ItemCadastro.Mercadoria == null) return "";

					if (string.IsNullOrWhiteSpace(ItemCadastro.Mercadoria.clas_fisc))
					{
						if (ItemCadastro.Mercadoria.tipo_merc == 9) return "99";
						return "";
					}

					// Dots are stripped, so "2202.10.00" becomes "22021000". The special values
					// "99" and "00" pass, and any other length than 8 yields "".
					string retorno = ItemCadastro.Mercadoria.clas_fisc.Replace(".", "").Trim();

					if (retorno.InList("99", "00"))
						return retorno;

					if (retorno.Length != 8)
						return "";

					return retorno;
				}
			}

			public string Ncm_Ex
			{
				get
				{
					// Empty whenever Ncm is empty, so no exception code is sent without a valid
					// NCM.
					if (string.IsNullOrEmpty(Ncm)) return "";
					if (ItemCadastro.Mercadoria.clas_fisc_ex == null) return "";
					return ItemCadastro.Mercadoria.clas_fisc_ex;
				}
			}

			/// <summary>
			/// 0 means a plain line, a positive value a kit head, and a negative value a component
			/// of the head with the opposite value. RecalcularSubTotal skips the discount limit for
			/// components.
			/// </summary>
			private int kit = 0;
			public int Kit { get => kit; set => kit = value; }

			private string desc_cor = null;
			public string Desc_cor
			{
				get
				{
					// Lazy cache: null means not yet looked up. A line with no product gets "".
					// With a blank cod_cor it stays null and the lookup is retried on each read.
					if (ItemCadastro == null)
						desc_cor = "";
					else
					{
						if (desc_cor == null && !string.IsNullOrWhiteSpace(ItemCadastro.cod_cor))
						{
							desc_cor = DAL.daoCor.DescricaoCor(ItemCadastro.cod_cor).Trim();
						}
					}


					return desc_cor;
				}
				set => desc_cor = value;
			}


			private string desc_tam = null;
			public string Desc_tam
			{
				get
				{
					// Same lazy lookup as Desc_cor, using the size code.
					if (ItemCadastro == null)
						desc_tam = "";
					else
					{
						if (desc_tam == null && !string.IsNullOrWhiteSpace(ItemCadastro.cod_tamanho))
						{
							desc_tam = DAL.daoTamanho.DescricaoTamanho(ItemCadastro.cod_tamanho).Trim();
						}
					}

					return desc_tam;
				}
				set => desc_tam = value;
			}

			public DeOlhoNoImposto.Registro_Ncm_Nbs Dados_DeOlhoNoImposto { get; set; }
			/// <summary>
			/// Tabela de preços - DataSet
			/// </summary>
			public M_Item ItemCadastro { get; set; }

			public string Cest
			{
				get
				{
					string retorno = "";

					// A value set directly wins over the product's CEST.
					if (!string.IsNullOrWhiteSpace(cest))
						retorno = cest;
					else if (ItemCadastro != null && ItemCadastro.Mercadoria != null && ItemCadastro.Mercadoria.cest != null)
						retorno = ItemCadastro.Mercadoria.cest;
					else
						retorno = "";

					if (!string.IsNullOrWhiteSpace(retorno))
					{
						// Se tiver formatação remove
						if (long.TryParse(retorno, out long cest_numero))
						{
							// Only a value that parses as a whole number is kept, formatted as
							// seven digits with dots. For example, 123456 becomes "01.234.56", and
							// anything that does not parse becomes "".
							retorno = cest_numero.ToString("00-000-00").Replace('-', '.');
						}
						else
							retorno = "";
					}

					return retorno;
				}
				set => cest = value;
			}

			/// <summary>
			/// Shortcut for a quantity of 1.
			/// </summary>
			public ItemVenda(boVenda ov, string codbar, bool pesarBalanca = false, bool includeInativa = false) : this(ov, codbar, 1, pesarBalanca, includeInativa)
			{ }

			public ItemVenda(boVenda ov, string codbar, decimal qtd, bool pesarBalanca = false, bool includeInativa = false)
			{
				// If no product has this code, the code is tried as a scale barcode, which
				// initializes this object itself on success. Otherwise the constructor throws
				// "Mercadoria não encontrada".
				var mercadoria = DAL.daoMercadorias.BuscaCodigoSQL(codbar, includeInativa);

				if (mercadoria != null)
					Initialize(ov, mercadoria, qtd, pesarBalanca);
				else
				{
					if (IsCodigoBalanca(ov, codbar, qtd, pesarBalanca))
					{
						return;
					}
					else
					{
						throw new Exception("Mercadoria não encontrada");
					}
				}
			}

			public ItemVenda(boVenda ov, M_Item produto) : this(ov, produto, 1)
			{
			}

			public ItemVenda(boVenda ov, M_Item produto, decimal qtd)
			{
				Initialize(ov, produto, qtd);
			}

			/// <summary>
			/// Venda and ItemCadastro are set first because the Descricao setter, the decimal-place
			/// properties and AtacadoVarejoChanged all read them. Size and color codes are appended
			/// to the description. AtacadoVarejoChanged sets the unit price before the optional
			/// weighing and the final recalculation.
			/// </summary>
			private void Initialize(boVenda ov, M_Item produto, decimal qtd, bool pesarBalanca = false)
			{
				this.Venda = ov;
				ItemCadastro = produto;
				// Writes the field directly, so no subtotal is computed before a unit price
				// exists.
				this.qtd = decimal.Round(qtd, Qtd_CasasDecimais);
				this.Codbar = produto.codbar;
				DescricaoEdit = false;
				string descricao = produto.Mercadoria.descricao.Trim();

				if (!string.IsNullOrWhiteSpace(ItemCadastro.cod_tamanho))
					descricao += " " + ItemCadastro.cod_tamanho.Trim();

				if (!string.IsNullOrWhiteSpace(ItemCadastro.cod_cor))
					descricao += " " + ItemCadastro.cod_cor.Trim();

				Descricao = descricao;

				this.AtacadoVarejoChanged();
				if (pesarBalanca) IsPesadoNaBalanca();
				this.RecalcularSubTotal();
			}

			/// <summary>
			/// Each layout character maps the barcode character at the same position: C for product
			/// code, V for value, P for weight, D for the check digit, and any other character must
			/// match literally. Example: layout "2CCCCVVVVVVD" with barcode "200120015507" gives
			/// code "12" and value 15.50.
			/// </summary>
			private bool IsCodigoBalanca(boVenda ov, string codbar, decimal qtd, bool pesarBalanca = false)
			{
				//Pega o codigo da balanca do parametro
				if (boVenda.LayOutCodigoBalanca == null || boVenda.LayOutCodigoBalanca == "") return false;
				if (codbar.Length != boVenda.LayOutCodigoBalanca.Trim().Length) return false;

				//                       C-codigo  P-Peso  V-Valor D-Digito
				//123456789012345
				//CCCCCCPPPPPMMMVVVVVD - 5.142 +

				StringBuilder sCodigo = new StringBuilder();
				StringBuilder sPeso = new StringBuilder();
				StringBuilder sValor = new StringBuilder();

				string sDigito = null;

				for (int i = 0; i < codbar.Length; i++)
				{
					if (boVenda.LayOutCodigoBalanca.Substring(i, 1) == "C") sCodigo.Append(codbar.Substring(i, 1));
					else if (boVenda.LayOutCodigoBalanca.Substring(i, 1) == "V") sValor.Append(codbar.Substring(i, 1));
					else if (boVenda.LayOutCodigoBalanca.Substring(i, 1) == "P") sPeso.Append(codbar.Substring(i, 1));
					else if (boVenda.LayOutCodigoBalanca.Substring(i, 1) == "D") sDigito = codbar.Substring(i, 1);
					else if (boVenda.LayOutCodigoBalanca.Substring(i, 1) != codbar.Substring(i, 1)) return false;
				}

				// Leading zeros are dropped before the lookup, and an all-zero code becomes "0".
				// Only active products match.
				var codBarra = sCodigo.ToString().TrimStart('0');
				if (string.IsNullOrWhiteSpace(codBarra))
					codBarra = "0";

				//Verifica se é Codigo de balança
				var mercadoria = DAL.daoMercadorias.BuscaCodigoSQL(codBarra, false);
				if (mercadoria == null) return false;

				// Quantity 0, because the real quantity comes from the barcode below.
				Initialize(ov, mercadoria, 0, pesarBalanca);

				if (sValor.ToString() != "")
				{
					decimal valor = decimal.Parse(sValor.ToString());
					valor = valor / 100;
					// With a value in the barcode, quantity starts at 1 and CalcularSubTotal
					// derives the quantity, and any rounding gap, needed to reach value ×
					// requested quantity.
					this.Qtd = 1;
					this.CalcularSubTotal(valor * qtd);
				}
				else if (sPeso.ToString() != "")
				{
					// Weight digits are read as grams, so "01250" gives 1.25, which is then
					// multiplied by the requested quantity.
					this.Qtd = decimal.Parse(sPeso.ToString()) / 1000;
					this.Qtd = decimal.Round(this.qtd * qtd, Qtd_CasasDecimais);
				}

				return true;
			}

			/// <summary>
			/// Lança os dados na balança para o produto escolhido no sistema. Retorna falso caso o produto não seja pesado na balança
			/// ou ocorrerá erro em receber o peso da mesma.
			/// </summary>
			/// <returns></returns>
			private bool IsPesadoNaBalanca()
			{
				if (this.SiglaUnidadeMedida.Trim().ToUpper() == "KG")
				{
					// Only units labelled KG are weighed, and only when a serial scale model other
					// than these two is configured. The modal dialog's Peso becomes the quantity.
					if (ParametrosSQL.BalancaSerial.Modelo.Valor == (int)Forms.Balanca.ModeloBalanca.Nenhuma ||
						ParametrosSQL.BalancaSerial.Modelo.Valor == (int)Forms.Balanca.ModeloBalanca.DigitoVerificador)
						return false;

					var fm = new Forms.Balanca();
					fm.DescricaoMercadoria = this.Descricao;
					fm.ValorUnitario = this.ValorUnitario;
					fm.Calculo = this.TipoDoCalculo;
					fm.ShowDialog();

					this.Qtd = fm.Peso;

					return true;
				}

				return false;
			}

			public void AtacadoVarejoChanged()
			{
				// Quote lines keep their prices unless the quote is being edited.
				if (ItemOrcamento != null && !Venda.oOrcamento.EditarOrcamento) return;

				// Module 3 uses the wholesale price per line once |Qtd| reaches a positive
				// QtdMinAtacado; a missing minimum counts as -1 and never qualifies. Example: a
				// minimum of 10 with a quantity of 12 switches the line to wholesale.
				if (boVenda.ModuloAtacado == 3 &&
					Math.Abs(Qtd) >= ItemCadastro.Mercadoria.QtdMinAtacado.GetValueOrDefault(-1) &&
					ItemCadastro.Mercadoria.QtdMinAtacado.GetValueOrDefault(-1) > 0)
				{
					if (!Obs.Contains("</Atacado>")) Obs += "</Atacado>";
					// Falls back to the retail price when no wholesale price is set, and rounds to
					// the product's p_decimal. The "</Atacado>" marker in Obs is added only once.
					this.ValorUnitario = (decimal.Round(ItemCadastro.Mercadoria.VendaAtacado ?? ItemCadastro.Mercadoria.venda, ItemCadastro.Mercadoria.p_decimal));
				}
				else if (boVenda.ModuloAtacado == 2 && Venda.VendaAtacado)
				{
					if (!Obs.Contains("</Atacado>")) Obs += "</Atacado>";
					this.ValorUnitario = (decimal.Round(ItemCadastro.Mercadoria.VendaAtacado ?? ItemCadastro.Mercadoria.venda, ItemCadastro.Mercadoria.p_decimal));
				}
				else
				{
					// Retail pricing removes the wholesale marker from Obs.
					if (Obs.Contains("</Atacado>")) Obs = Obs.Replace("</Atacado>", "");
					this.ValorUnitario = (decimal.Round(ItemCadastro.Mercadoria.venda, ItemCadastro.Mercadoria.p_decimal));
				}
			}

			/// <summary>
			/// Recalcula o subTotal de cada item da venda
			///
			/// Obs.: Chama o RecalcularTotal do boVenda, caso tenha alterado algum valor nos itens
			/// </summary>
			private bool RecalcularSubTotal()
			{
				//Ajusta desconto e acrescimo total para "nivelar" o valor
				if (acrescimo != 0 && desconto + descontoRateio != 0)
				{
					// When both exist, the smaller side is cancelled against the larger. Example:
					// acrescimo 5 with discounts 2 + 1 leaves acrescimo 2 and no discount.
					// acrescimo 3 with desconto 5 leaves desconto 2.
					if (acrescimo > desconto + descontoRateio)
					{
						acrescimo -= desconto + descontoRateio;
						desconto = 0;
						descontoRateio = 0;
					}
					else
					{
						desconto -= acrescimo;
						acrescimo = 0;
					}
				}

				var houveAlteracao = false;
				// Subtotal is calcularAT of Qtd × ValorUnitario for this line's TipoDoCalculo,
				// plus the surcharge, minus both discounts.
				var SubTotalCalculo = (NtClass.Code.Util.calcularAT(this.TipoDoCalculo, Qtd * ValorUnitario) + acrescimo - desconto - descontoRateio);
				if (subTotal != SubTotalCalculo)
				{
					houveAlteracao = true;
					subTotal = SubTotalCalculo;

					// Percentages are relative to the nominal value. Example: nominal 20 with a
					// discount of 2 gives 10.00%. A zero nominal sets both to 0 instead of
					// dividing.
					var valorNominal = NtClass.Code.Util.calcularAT(this.TipoDoCalculo, Qtd * ValorUnitario);
					if (valorNominal == 0)
					{
						descontoPorcentagem = 0; acrescimoPorcentagem = 0;
					}
					else
					{
						descontoPorcentagem = decimal.Round((desconto + descontoRateio) * 100 / valorNominal, 2);
						acrescimoPorcentagem = decimal.Round(acrescimo * 100 / valorNominal, 2);
					}
				}
				// The global maximum applies unless the seller has a positive Max_Desconto of
				// their own.
				decimal desconto_permitido = ParametrosSQL.Venda.DescontoMaximo.Valor;
				if (Vendedor != null && Vendedor.Max_Desconto != null && Vendedor.Max_Desconto > 0)
					desconto_permitido = Vendedor.Max_Desconto.Value;

				// The check runs only with a positive limit, on lines that are not kit components,
				// and on a non-negative discount percentage.
				if (desconto_permitido > 0 && Kit >= 0 && descontoPorcentagem >= 0)
				{
					if (desconto_permitido < descontoPorcentagem)
					{
						if (AutorizouDescontoAcimaPermitido)
						{
							if (houveAlteracao && Venda != null)
								Venda.RecalcularTotal();
							return true;
						}

						// No is the default button. Yes still needs the
						// "MOVIMENT-VENDA-DESC_MAIOR_PERM" permission. When refused, a line
						// without a rateio discount is set just under the limit (10% becomes
						// 9.97%) through the DescontoPorcentagem setter, which recalculates again,
						// and false is returned.
						if (MessageBox.Show("Desconto máximo permitido para esse vendedor é de " + desconto_permitido + "%\n" + this.Descricao + "\n\nDeseja autorizar um desconto maior que o permitido para esse vendedor?", "Desconto máximo permitido", MessageBoxButtons.YesNo, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
						{
							if (Login.Permitir("MOVIMENT-VENDA-DESC_MAIOR_PERM"))
							{
								AutorizouDescontoAcimaPermitido = true;
								return true;
							}
							else
							{
								if (DescontoRateio == 0)
									DescontoPorcentagem = desconto_permitido - 0.03M;

								return false;
							}
						}
						else
						{
							if (DescontoRateio == 0)
								DescontoPorcentagem = desconto_permitido - 0.03M;

							return false;
						}
					}
				}

				//recalcula o valor total sempre que tiver mudança de valores dos itens
				if (houveAlteracao && Venda != null)
					Venda.RecalcularTotal();

				return true;
			}

			/// <summary>
			/// Calcula o valor de SubTotal para esse Item de venda e recalcula o quantidade, 
			/// gera desconto ou acrescimo se necessario
			/// </summary>
			public void CalcularSubTotal(decimal novoSubTotal)
			{
				// Discount and surcharge are cleared first, so the quantity alone approaches the
				// target. A zero price becomes 1 to allow the division.
				this.Desconto = 0;
				this.Acrescimo = 0;

				if (this.ValorUnitario == 0)
					this.ValorUnitario = 1;

				// Example: price 3.00 and target 10.00 with three decimals give Qtd 3.333. If the
				// subtotal comes out at 9.999, a surcharge of 0.001 closes the gap.
				this.Qtd = decimal.Round(novoSubTotal / this.ValorUnitario, Qtd_CasasDecimais);
				// The quantity never drops to zero; the minimum is one step of the last decimal
				// place, such as 0.001 for three places.
				if (this.Qtd == 0) this.Qtd = (decimal)(1 / Math.Pow(10, Qtd_CasasDecimais));

				this.RecalcularSubTotal();
				if (this.subTotal > novoSubTotal)
				{
					this.Desconto = this.subTotal - novoSubTotal;
					this.RecalcularSubTotal();
				}
				else if (this.subTotal < novoSubTotal)
				{
					this.Acrescimo = novoSubTotal - this.subTotal;
					this.RecalcularSubTotal();
				}
			}

			public string Cfop
			{
				get
				{
					// Reading ICMS runs its lazy getter, which fills the icms field that later
					// branches use directly.
					string cfop = "5102";

					try
					{
						if (this.ItemCadastro != null)
						{
							// Service items get 5949 when the ICMS CST ends in 40 or is 300, 400
							// or 900, and 5933 otherwise.
							if (ItemCadastro.Mercadoria.tipo_merc == 9)
							{
								if (this.ICMS != null && (ICMS.CST.EndsWith("40") || ICMS.CST.InList("300", "400", "900")))
								{
									return "5949";
								}

								return "5933";
							}

							if (this.ItemCadastro.Mercadoria.clas_fisc.InList("99", "00", "00000000") && this.ICMS != null)
							{
								if (this.icms.CST.EndsWith("40") || this.icms.CST.InList("300", "400", "900"))
								{
									return "5949";
								}
							}

							// Own-production items ("P") get 5401 for CST ending in 60 or 500, and
							// 5101 otherwise. For other items, a filled clas_fisc together with
							// Cod_ANP_SIMP gives 5656.
							if (ItemCadastro.Mercadoria.propria_terceiros == "P")
							{
								if (this.ICMS == null) return "5101";

								if (icms.CST.EndsWith("60") || icms.CST.EndsWith("500")) return "5401";
								return "5101";
							}
							else if (!string.IsNullOrEmpty(this.ItemCadastro.Mercadoria.clas_fisc))

								if (!string.IsNullOrWhiteSpace(ItemCadastro.Mercadoria.Cod_ANP_SIMP))
								{
									return "5656";
								}
						}

						// Remaining items get 5405 for CST ending in 60 or 500. The result is 5102
						// in any other case, including when there is no ICMS.
						if (ICMS != null)
						{
							if (icms.CST.EndsWith("60") || icms.CST.EndsWith("500")) return "5405";

							return "5102";
						}
					}
					catch (Exception)
					{
						throw;
					}

					return cfop;
				}
			}
			public Imposto ICMS
			{
				get
				{
					try
					{
						// Built once: the product's own rate when its id_aliq is positive,
						// otherwise the sale's default rate chosen by IcmsPadrao. An Imposto is
						// created only when the rate's tipo ends in "ICMS".
						if (icms == null)
						{
							Aliquota objAliquota = null;
							if (this.ItemCadastro.Mercadoria.Aliquota != null && this.ItemCadastro.Mercadoria.Aliquota.id_aliq > 0)
								objAliquota = this.ItemCadastro.Mercadoria.Aliquota;

							if (objAliquota == null)
							{
								objAliquota = Venda.Aliquotas.Where(p => p.id_aliq == int.Parse(this.Venda.IcmsPadrao)).FirstOrDefault();

								if (objAliquota == null)
								{
									ntClass.Forms.Message_Box.Error("Cadastrar alíquota padrão", "Erro", false);
								}
							}

							if (objAliquota.tipo.EndsWith("ICMS"))
							{
								icms = new Imposto();
								icms.CST = objAliquota.cst;
								icms.Aliquota = objAliquota.Valor;
							}
						}

						if (this.icms != null)
						{
							// A blank CST is filled by tax regime: regimes 2 and 3 get "060" for a
							// zero rate and "000" otherwise; regimes 1 and 4 get "500" or "102".
							if (string.IsNullOrWhiteSpace(icms.CST) && this.Venda.estabelecimento.RegimeTributario.InList("2", "3"))
							{
								if (icms.Aliquota == 0) icms.CST = "060"; else icms.CST = "000";
							}

							if (string.IsNullOrWhiteSpace(icms.CST) && this.Venda.estabelecimento.RegimeTributario.InList("1", "4"))
							{
								if (icms.Aliquota == 0) icms.CST = "500"; else icms.CST = "102";
							}

							// This normalization runs on every read. Regime "3" keeps the last two
							// digits of the padded CST ("60" → "060" → "60"), and other regimes
							// keep three digits. The origin defaults to 0.
							if (Venda.estabelecimento.RegimeTributario == "3")
								icms.CST = icms.CST.Trim().PadLeft(3, '0').Substring(1, 2);
							else
								icms.CST = icms.CST.Trim().PadLeft(3, '0');

							icms.Origem = Convert.ToInt32(string.IsNullOrWhiteSpace(this.ItemCadastro.Mercadoria.origem) ? "0" : this.ItemCadastro.Mercadoria.origem);
						}
					}
					catch (Exception)
					{
						throw;
					}

					return icms;
				}
				set
				{
					icms = value;
				}
			}
			public Imposto ISS
			{
				get
				{
					// Only service items (tipo_merc 9) build an ISS, and only from a rate whose
					// tipo ends in "ISSQN". Padding and origin follow the same rules as ICMS.
					if (ItemCadastro.Mercadoria.tipo_merc == 9 && iss == null)
					{
						Aliquota objAliquota = null;
						if (this.ItemCadastro.Mercadoria.Aliquota != null && this.ItemCadastro.Mercadoria.Aliquota.id_aliq > 0)
							objAliquota = this.ItemCadastro.Mercadoria.Aliquota;
						else
							objAliquota = Venda.Aliquotas.Where(p => p.id_aliq == int.Parse(this.Venda.IcmsPadrao)).FirstOrDefault();

						if (objAliquota.tipo.EndsWith("ISSQN"))
						{
							iss = new Imposto();
							iss.CST = objAliquota.cst;
							iss.Aliquota = objAliquota.Valor;
						}
					}

					if (iss != null)
					{
						if (Venda.estabelecimento.RegimeTributario == "3")
							iss.CST = iss.CST.Trim().PadLeft(3, '0').Substring(1, 2);
						else
							iss.CST = iss.CST.Trim().PadLeft(3, '0');

						iss.Origem = Convert.ToInt32(string.IsNullOrWhiteSpace(this.ItemCadastro.Mercadoria.origem) ? "0" : this.ItemCadastro.Mercadoria.origem);
					}

					return iss;
				}
				set
				{
					iss = value;
				}
			}

			public ImpostoPisCofins PIS
			{
				get
				{
					// Rebuilt while missing or while its CST holds only zeros. A product CST that
					// is blank after removing "00" (for example "00") falls back to the sale's
					// default, and a missing rate counts as 0.
					if (pis == null || string.IsNullOrWhiteSpace(pis.CST.Replace("0", "")))
					{
						pis = new ImpostoPisCofins(this);

						if (ItemCadastro.Mercadoria.pis_cst != null && ItemCadastro.Mercadoria.pis_cst.Trim().Replace("00", "") != "")
						{
							pis.CST = ItemCadastro.Mercadoria.pis_cst.Trim();
							pis.Aliquota = ItemCadastro.Mercadoria.pis_aliq.HasValue ? ItemCadastro.Mercadoria.pis_aliq.Value : 0;
						}
						else
						{
							pis.CST = Venda.PisPadrao.CST.Replace("00", "");
							pis.Aliquota = Venda.PisPadrao.Aliquota;
						}
					}

					return pis;
				}
				set
				{
					pis = value;
				}
			}

			public ImpostoPisCofins COFINS
			{
				get
				{
					// Same rules as PIS, using the product's COFINS fields and the sale's COFINS
					// default.
					if (cofins == null || string.IsNullOrWhiteSpace(cofins.CST.Replace("0", "")))
					{
						cofins = new ImpostoPisCofins(this);

						if (ItemCadastro.Mercadoria.cofins_cst != null && ItemCadastro.Mercadoria.cofins_cst.Trim().Replace("00", "") != "")
						{
							cofins.CST = ItemCadastro.Mercadoria.cofins_cst.Trim();
							cofins.Aliquota = ItemCadastro.Mercadoria.cofins_aliq.HasValue ? ItemCadastro.Mercadoria.cofins_aliq.Value : 0;
						}
						else
						{
							cofins.CST = Venda.CofinsPadrao.CST.Replace("00", "");
							cofins.Aliquota = Venda.CofinsPadrao.Aliquota;
						}
					}

					return cofins;
				}
				set
				{
					cofins = value;
				}
			}

			public int Qtd_CasasDecimais
			{
				get
				{
					// Defaults to 3 places until a product with a unit is loaded.
					if (ItemCadastro == null) return 3;
					if (ItemCadastro.Mercadoria == null) return 3;
					if (ItemCadastro.Mercadoria.Unidade == null) return 3;

					return ItemCadastro.Mercadoria.Unidade.q_decimal;
				}
			}

			public int ValorUnitario_CasasDecimais
			{
				get
				{
					if (ItemCadastro == null) return 2;
					if (ItemCadastro.Mercadoria == null) return 2;

					// Never fewer than 2 places, even when the product's p_decimal is lower.
					if (ItemCadastro.Mercadoria.p_decimal < 2) return 2;

					return ItemCadastro.Mercadoria.p_decimal;
				}
			}

			public string RemoveCaracteresInvalidos(string descricao)
			{
				StringBuilder sb = new StringBuilder();
				// Each character is compared in upper case, so lowercase letters pass while
				// keeping their original case. Characters such as '#' or '@' are dropped. The text
				// first goes through Util.TiraAcentos.
				string caracteresPermitidos = @"ABCDEFGHIJKLMNOPQRSTUVXWYZ 0123456789/\<>&*()-_+=%$.,ªº""'";

				descricao = Util.TiraAcentos(descricao);

				for (int i = 0; i < descricao.Length; i++)
				{
					if (caracteresPermitidos.Contains(descricao.Substring(i, 1).ToUpper()))
						sb.Append(descricao.Substring(i, 1));
				}

				return sb.ToString();
			}
		}
		public partial class ItemPagamento
		{
			public boVenda Venda;
			private int codigoMeioPagamento;
			private string nomeMeioPagamento;
			private decimal valorPago;
			public Orcamento.BaseOrcamento.pagOrc PagamentoOrc;

			private string obs;
			public int CodigoMeioPagamento { get => codigoMeioPagamento; set => codigoMeioPagamento = value; }

			public string NomeMeioPagamento
			{
				get
				{
					// A negative contra-vale line always shows as "Contra-Vale", whatever name was
					// stored.
					if (ContraVale && ValorPago < 0) return "Contra-Vale";

					return nomeMeioPagamento;
				}
				set => nomeMeioPagamento = value;
			}
			public decimal ValorPago
			{
				get => valorPago;
				set
				{
					valorPago = value;
					if (Venda != null)
						Venda.RecalcularValorPago();
				}
			}

			public bool CadastrarCheque { get; set; }
			public bool ConsultarCheque { get; set; }
			public bool ContraVale { get; set; }
			public bool Divida { get; set; }
			public bool Troca { get; set; }

			public TipoFormaPagamento TipoPagamento { get; set; }

			public bool TeclaRapida { get; set; }

			public string Obs { get => obs; set => obs = value; }
			public bool Tef { get; set; }

			public int CodAdmCDC { get; set; }

			public string BandeiraCartao { get; set; }
			public string InstituicaoPgCnpj { get; set; }
			public string InstituicaoPgUf { get; set; }

			public baseTef transacaoTef { get; set; }

			public ItemPagamento() { }

			public ItemPagamento(int codigoFormaPagamento)
			{
				// The load result is ignored, so an unknown code leaves the object with default
				// values.
				this.CarregarItemPagamento(codigoFormaPagamento);
			}

			public bool CarregarItemPagamento(int codigoFormaPagamento)
			{
				// Returns false when no payment method has this code. Otherwise it delegates to
				// the overload that takes the loaded record.
				var formaPgto = DAL.daoFormasPgto.BuscaFormaPagamento(codigoFormaPagamento);

				if (formaPgto == null)
				{
					//Erro ao carregar Item pagamento
					return false;
				}

				return this.CarregarItemPagamento(formaPgto);
			}

			public bool CarregarItemPagamento(string nomeFormaPagamento)
			{
				// Same as the code-based lookup, but searches by the method's name.
				var formaPgto = DAL.daoFormasPgto.BuscaFormaPagamento(nomeFormaPagamento);

				if (formaPgto == null)
				{
					return false;
				}

				return this.CarregarItemPagamento(formaPgto);
			}

		}

		#endregion Venda Xml
	}
}

/*
 * Translates column type codes between the provider's numeric codes and the fldType and fldSubType
 * pair, in both directions. GetDbxFieldType goes from a provider code to a pair, and
 * GetPsqlFieldType goes back, which DbCommand uses to type its parameters. The two directions are
 * not mirror images: several provider codes share one pair, and each pair maps back to only one
 * code.
 */
using System;

namespace Solvinor.Data.Pervasive
{
	public enum fldType
	{
		fldUNKNOWN = 0,
		fldZSTRING = 1,
		fldDATE = 2,
		fldBLOB = 3,
		fldBOOL = 4,
		fldINT16 = 5,
		fldINT32 = 6, 
		fldFLOAT = 7,
		fldBCD = 8,
		fldBYTES = 9,
		fldTIME = 10,
		fldTIMESTAMP = 11,
		fldUINT16 = 12,
		fldUINT32 = 13,
		fldFLOATIEEE = 14,
		fldVARBYTES = 15,
		fldLOCKINFO = 16,
		fldCURSOR = 17,
		fldINT64 = 18,
		fldUINT64 = 19,
		fldADT = 20,
		fldARRAY = 21,
		fldREF = 22,
		fldTABLE = 23,
		fldDATETIME = 24,
		fldFMTBCD = 25,
		MAXLOGFLDTYPES = 26
	}


	public enum fldSubType
	{
		fldstMEMO=22,
		fldstFIXED=31
	}


	public class FieldTypeConverter
	{

		////////////////////////////////////////////////////////
		// constructors

		private FieldTypeConverter() { ; }

		////////////////////////////////////////////////////////
		// static methods

		public static void GetDbxFieldType(int psqlType, ref UInt16 type, ref UInt16 subType)
		{

			// first convert the type
			type = (ushort)fldType.fldUNKNOWN;
			// Both outputs start at 0, so any provider code not listed below yields type 0 and
			// subtype 0.
			subType = (ushort)fldType.fldUNKNOWN;

			switch (psqlType)
			{
				case 2:
				{
					type = (ushort)fldType.fldBOOL;
					break;
				}

				case 3:
				{
					type = (ushort)fldType.fldZSTRING;
					subType = (ushort)fldSubType.fldstFIXED;
					break;
				}

				// Codes 5 and 10 share fldFLOAT, and GetPsqlFieldType maps fldFLOAT back only to
				// 10.
				case 5:
				case 10:
				{
					type = (ushort)fldType.fldFLOAT;
					break;
				}

				case 15:
				{
					type = (ushort)fldType.fldBLOB;
					subType = (ushort)fldSubType.fldstMEMO;
					break;
				}

				// Codes 18 and 21 share fldINT16, which maps back only to 21.
				case 18:
				case 21:
				{
					type = (ushort)fldType.fldINT16;
					break;
				}

				case 23:
				{
					type = (ushort)fldType.fldINT32;
					break;
				}

				case 25:
				{
					type = (ushort)fldType.fldDATE;
					break;
				}

				case 26:
				{
					type = (ushort)fldType.fldTIME;
					break;
				}

				case 28:
				{
					type = (ushort)fldType.fldZSTRING;
					break;
				}

				default:
				{
					break;
				}
			}

			return;
		}


		/// <summary>
		/// Starts from 0 and returns it for any type without a case below, and for fldBLOB with a
		/// subtype other than fldstMEMO.
		/// </summary>
		public static int GetPsqlFieldType(UInt16 type, UInt16 subType)
		{

			// psql type to return
			int psqlType;

			// start by assuming an unknown type
			psqlType = 0;

			switch (type)
			{
				case (int)fldType.fldBLOB:
				{
					if ((int)fldSubType.fldstMEMO == subType)
					{
						psqlType = 15;
					}
					break;
				}

				case (int)fldType.fldBOOL:
				{
					psqlType = 2;
					break;
				}

				case (int)fldType.fldDATE:
				{
					psqlType = 25;
					break;
				}

				case (int)fldType.fldFLOAT:
				{
					psqlType = 10;
					break;
				}

				case (int)fldType.fldINT32:
				{
					psqlType = 23;
					break;
				}

				case (int)fldType.fldTIME:
				{
					psqlType = 26;
					break;
				}

				case (int)fldType.fldINT16:
				{
					psqlType = 21;
					break;
				}

				case (int)fldType.fldZSTRING:
				{
					// For example, type 1 with subtype 31 gives 3, and type 1 with any other
					// subtype, such as 0, gives 28.
					if ((int)fldSubType.fldstFIXED == subType)
					{
						psqlType = 3;
					}
					else
					{
						psqlType = 28;
					}
					break;
				}
			}

			return psqlType;

		}
	}
}

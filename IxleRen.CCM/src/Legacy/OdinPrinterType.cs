/*
 * Odin printer types with explicit values 1 to 3, so none equals zero.
 */
namespace IxleRen.CCM.Legacy
{
	internal enum OdinPrinterType
	{
		Online = 1,
		Outsourcing = 2,
		Email = 3
	}
}

/*
 * Activates three docking, ribbon and grid component products in turn, recording each product's
 * name before its call so that a failure is rethrown as an InvalidOperationException naming that
 * product, with the original exception kept as the inner exception.
 */
using System;
using System.Text;
using TD.SandDock;
using Divelements.SandRibbon;
using Divelements.SandGrid;

namespace IxleRen.Common.Utils
{
	/// <summary>
	/// Provides methods to activate trial or full version of DivElements Tools.
	/// </summary>
	public static class DivElementProductActivation
	{
		#region Interface Implementation

		#region Public Methods

		/// <summary>
		/// Activate divElements 3.0 products.
		/// </summary>
		public static void Activate()
		{
			string product = "EMPTY";

			try
			{
				// The name is set before each call, so the catch reports the product whose
				// activation threw; the products after it are not activated.
				product = "SandDock";
				SandDockManager.ActivateProduct("<SANDDOCK_ACTIVATION_KEY>");

				product = "SandRibbon";
				Ribbon.ActivateProduct("<SANDRIBBON_ACTIVATION_KEY>");

				product = "SandGrid";
				SandGridBase.ActivateProduct("<SANDGRID_ACTIVATION_KEY>");
			}
			catch (Exception ex)
			{
				StringBuilder sb = new StringBuilder();
				sb.AppendLine("Error activating Divelement product '" + product + "'");
				sb.AppendLine("Please contact Northwind Labs support");
				
        throw new InvalidOperationException(sb.ToString(), ex);
			}
		}
		#endregion

		#endregion
	}
}

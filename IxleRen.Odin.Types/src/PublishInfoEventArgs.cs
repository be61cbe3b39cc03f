namespace IxleRen.Odin.Types {
    using System;

	/// <summary>
	/// Event-Args-Calss for the PublishInfo-Event of a PrintJob
	/// </summary>
	public class PublishInfoEventArgs : EventArgs {
		/// <summary>
		/// Event-Information
		/// </summary>
		private string fInformation;

		/// <summary>
		/// Konstruktor
		/// </summary>
		public PublishInfoEventArgs (string information){
			this.Information = information;
		}

		/// <summary>
		/// accessor-method for the information of the event
		/// </summary>
		public string Information {
			get { return fInformation; }
			set { fInformation = value; }
		}

		/// <summary>
		/// ToString-Methode 
		/// </summary>
		/// <returns>Information als String</returns>
		public override string ToString() {
			// Throws NullReferenceException when Information is null.
			return Information.ToString();
		}
	}
}

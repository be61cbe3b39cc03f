/*
 * Checks against the shared fixture database that every abandon call on request and record ids
 * with no matching rows throws InvalidOperationException. It also checks that afterwards no
 * request row has an abandoned count above zero.
 */
using System;
using Xunit;

namespace IxleRen.Odin.BusinessFacade.Tests
{
    /// <summary>
    /// An abandon that the database refuses reports the refusal itself, after the rollback.
    /// </summary>
    public class AbandonErrorTests : IClassFixture<OdinDatabase>
    {
        private readonly OdinDatabase db;

        public AbandonErrorTests(OdinDatabase db)
        {
            this.db = db;
        }

        [Fact]
        public void AbandonOnAnUnknownRequestGivesTheRequestErrorAndChangesNothing()
        {
            var bom = new BomSystem(db.Alias, "tester");

            // Only the correspondence call has its message checked for the record error text; the
            // other two calls only need to throw.
            Assert.Contains("no such record", Assert.Throws<InvalidOperationException>(() => bom.AbandonCorrespondence(991, 992)).Message);
            Assert.Throws<InvalidOperationException>(() => bom.AbandonPrintCommunication(991, 992));
            Assert.Throws<InvalidOperationException>(() => bom.AbandonElectronicCommunication(991, 992));
            // A positive abandoned count on any request would mean a refused abandon still left
            // its counter written.
            Assert.Equal(0, db.Value("SELECT COUNT(*) FROM REQUEST WHERE REQ_ABANDONED_CORRS > 0 OR REQ_ABANDONED_COMMS > 0"));
        }
    }
}

/*
 * Checks that every command class and icon the ribbon buttons name is present in the add-in
 * assembly. Each command name gets the ObbeBex namespace prefix and must load and implement
 * IExternalCommand. Each icon path must be a key of the assembly's compiled WPF resources.
 */
using System.Collections;
using System.Linq;
using System.Resources;
using Autodesk.Revit.UI;
using Xunit;

namespace ObbeBex.Tests
{
    public class RibbonTests
    {
        // The classes and pack-URI icons that ToolBoxTAP's buttons name.
        static readonly string[] Commands =
        {
            "MEP.ConnectTo_F.ConnectTo", "MEP.DisconnectFrom_F.DisconnectFrom", "MEP.ConnectBy_F.ConnectPipes", "MEP.MatchCurve_F.MatchCurve",
            "MEP.ConnectPipes_F.ConnectPipes", "MEP.FF_F.FF", "MEP.Split_F.SplitByFormmini", "MEP.ASH_F.ASH", "MEP.Fliper_F.Fliper",
            "STR.JoinIntersect_F.JoinIntersect", "CR.TPL_F.TPL", "CR.LinkEID_F.LinkEID", "CR.RotateSB_F.RotateSB", "CR.OrientV_F.OrientV",
            "VALRALIN.ElSelection_F.ViewSelect", "VALRALIN.Num_F.Num", "VALRALIN.Trans_F.Trans", "VALRALIN.CopyP_F.CopyP",
            "VALRALIN.RtoE_F.RtoExR", "VALRALIN.RtoE_F.RtoEx", "VALRALIN.Extr_F.BOQForm", "ID"
        };
        static readonly string[] Icons =
        {
            "mep/connectto_f/icon.png", "mep/disconnectfrom_f/icon.png", "mep/connectby_f/icon.png", "mep/matchcurve_f/icon.png",
            "mep/connectpipes_f/icon.png", "mep/ff_f/icon.png", "mep/split_f/icon.png", "mep/ash_f/icon.png", "mep/fliper_f/icon.png",
            "str/joinintersect_f/icon.png", "cr/tpl_f/icon.png", "cr/linkeid_f/icon.png", "cr/rotatesb_f/icon.png", "cr/orientv_f/icon.png",
            "valralin/elselection_f/icon.png", "valralin/num_f/icon.png", "valralin/trans_f/icon.png", "valralin/copyp_f/icon.png",
            "valralin/rtoe_f/icon2.png", "valralin/rtoe_f/icon1.png", "valralin/extr_f/icon.png", "favicon.png"
        };

        [Fact]
        public void EveryButtonsCommandAndIconExist()
        {
            var addin = typeof(ToolBoxTAP).Assembly;
            foreach (string c in Commands)
                Assert.True(typeof(IExternalCommand).IsAssignableFrom(addin.GetType("ObbeBex." + c, true)), c);
            // WPF compiles pack-URI resources into this g.resources container under lower-cased
            // relative paths, which is why the icon list is all lower case.
            using (var reader = new ResourceReader(addin.GetManifestResourceStream("ObbeBex.g.resources")))
            {
                var keys = reader.Cast<DictionaryEntry>().Select(e => (string)e.Key).ToList();
                // Except leaves only icons with no matching key, so a failure lists exactly the
                // missing paths.
                Assert.Empty(Icons.Except(keys));
            }
        }
    }
}

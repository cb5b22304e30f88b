/*
 * Registers the add-in with Revit at startup. OnStartup hooks the application closing event and
 * then calls AddRibbonPanel, which builds a ToolBox ribbon tab holding eight panels of push
 * buttons. Each button records this assembly's file path and the full name of a command class, so
 * Revit creates and runs that class only when the button is clicked. Most buttons also carry a
 * contextual-help address built from one shared base plus a per-button query value. When Revit
 * closes, Application_ApplicationClosing closes any Windows Forms windows whose types come from
 * this same assembly.
 */
using Autodesk.Revit.UI;
using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Windows.Media.Imaging;
using Autodesk.Revit.UI.Events;
using ObbeBex.CR.LinkEID_F;
using ObbeBex.CR.OrientV_F;
using ObbeBex.CR.RotateSB_F;
using ObbeBex.CR.TPL_F;
using ObbeBex.MEP.ASH_F;
using ObbeBex.MEP.ConnectBy_F;
using ObbeBex.MEP.ConnectPipes_F;
using ObbeBex.MEP.ConnectTo_F;
using ObbeBex.MEP.DisconnectFrom_F;
using ObbeBex.MEP.FF_F;
using ObbeBex.MEP.Fliper_F;
using ObbeBex.MEP.MatchCurve_F;
using ObbeBex.MEP.Split_F;
using ObbeBex.VALRALIN.CopyP_F;
using ObbeBex.VALRALIN.ElSelection_F;
using ObbeBex.VALRALIN.Extr_F;
using ObbeBex.VALRALIN.Num_F;
using ObbeBex.VALRALIN.RtoE_F;
using ObbeBex.VALRALIN.Trans_F;
using ObbeBex.STR.JoinIntersect_F;
using Application = Autodesk.Revit.ApplicationServices.Application;

namespace ObbeBex
{
    //Main Class that will load when addin run
    public class ToolBoxTAP : IExternalApplication
    {
        /// <summary>
        /// Nothing is done at shutdown beyond reporting success; open forms are closed earlier by
        /// the ApplicationClosing handler.
        /// </summary>
        public Result OnShutdown(UIControlledApplication application)
        {
            return Result.Succeeded;
        }

        /// <summary>
        /// Handler attached in OnStartup; neither the sender nor the event arguments are read.
        /// </summary>
        private void Application_ApplicationClosing(object sender, ApplicationClosingEventArgs e)
        {
            // OpenForms is copied with ToList first because closing a form removes it from that
            // collection, and changing a collection while foreach walks it would throw.
            foreach (System.Windows.Forms.Form form in System.Windows.Forms.Application.OpenForms.Cast<System.Windows.Forms.Form>().ToList())
            {
                // Check if the form belongs to the specified class or library
                if (Assembly.GetExecutingAssembly().FullName == form.GetType().Assembly.FullName)
                {
                    // Matching on the full assembly name limits closing to forms whose classes are
                    // defined in this add-in, so windows of Revit or other add-ins stay open. An
                    // exception from one form's Close is caught so the remaining forms are still
                    // closed.
                    try
                    {
                        form.Close();
                    }
                    catch (Exception)
                    {

                    }


                }
            }
        }

        public Result OnStartup(UIControlledApplication application)
        {
            // Subscribe to the ApplicationClosing event
            application.ApplicationClosing += Application_ApplicationClosing;
            // AddRibbonPanel takes the UIControlledApplication passed to OnStartup, which is the
            // object that exposes CreateRibbonTab and CreateRibbonPanel.
            AddRibbonPanel(application);
            // Returning Succeeded tells Revit the add-in loaded; an exception thrown from
            // AddRibbonPanel would instead propagate out of OnStartup.
            return Result.Succeeded;
        }

        /// <summary>
        /// Builds the whole ribbon in one pass. Panels appear left to right in the order they are
        /// created below: MEP, Piping, Ducting, Electrical, Structure, Coordination, Parameters and
        /// Info.
        /// </summary>
        public static void AddRibbonPanel(UIControlledApplication application)
        {
            // Every PushButtonData receives this DLL path together with a class's FullName, which
            // tells Revit which assembly and type to load when the button is pressed.
            string addinAssembly = Assembly.GetExecutingAssembly().Location;
            // groupname below repeats this tab name so that each CreateRibbonPanel call places its
            // panel on this tab.
            application.CreateRibbonTab("ToolBox");
            string groupname = "ToolBox";
            // Each help address below is this base with "?t=" and a different integer appended;
            // for example, uria becomes the base followed by "?t=31". Only the suffix differs, and
            // each string goes to one button's contextual help.
            string uritu = "https://video.example/toolbox";
            string uria = uritu + "?t=" + 31.ToString();
            string urib = uritu + "?t=" + 75.ToString();
            string uric = uritu + "?t=" + 124.ToString();
            string urid = uritu + "?t=" + 165.ToString();
            string urie = uritu + "?t=" + 202.ToString();
            string urif = uritu + "?t=" + 281.ToString();
            string urig = uritu + "?t=" + 370.ToString();
            string urih = uritu + "?t=" + 409.ToString();
            string urii = uritu + "?t=" + 435.ToString();
            string urij = uritu + "?t=" + 510.ToString();
            string urik = uritu + "?t=" + 530.ToString();
            string urii1 = uritu + "?t=" + 545.ToString();
            string urii2 = uritu + "?t=" + 559.ToString();
            // The names skip urii3, and the letters do not follow button order: connectTo uses
            // uric while matchCurve uses uria, so check each button's SetContextualHelp call to
            // see which suffix it gets.
            string urii4 = uritu + "?t=" + 680.ToString();
            string urii5 = uritu + "?t=" + 779.ToString();
            string urii6 = uritu + "?t=" + 928.ToString();
            string urii7 = uritu + "?t=" + 1039.ToString();
            RibbonPanel mepPanel;
            // Each panel is filled with AddItem in order, and AddSeparator draws a divider between
            // consecutive buttons.
            mepPanel = application.CreateRibbonPanel(groupname, "MEP");
            // Main Connect to Button
            PushButtonData connectTo = new PushButtonData("Connect To", "Connect\nTo", addinAssembly, typeof(ConnectTo).FullName)
            {
                ToolTip = "Select Two MEP Elements to Move and Connect second element to the first Element. Then press Esc when finished",
                LargeImage = new BitmapImage(new Uri(@"pack://application:,,,/ObbeBex;component/MEP/ConnectTo_F/icon.png")),
            };
            // SetContextualHelp with the Url type opens this address when the user presses F1
            // while the button's tooltip is shown.
            connectTo.SetContextualHelp(new ContextualHelp(ContextualHelpType.Url, uric));
            // The first PushButtonData argument is the internal button name, which must be unique
            // within the panel. The second is the visible label, where \n splits the text over two
            // lines.
            mepPanel.AddItem(connectTo);
            // Separators are added only between buttons and never after the last item of a panel,
            // so each new panel starts without one.
            mepPanel.AddSeparator();
            // Second Disconnect from Button
            PushButtonData disconnectFrom = new PushButtonData("Disconnect From", "Disconnect\nFrom", addinAssembly, typeof(DisconnectFrom).FullName)
            {
                ToolTip = "Select Two MEP Elements to Disconnect from second element. Then press Esc when finished",
                LargeImage = new BitmapImage(new Uri(@"pack://application:,,,/ObbeBex;component/MEP/DisconnectFrom_F/icon.png"))
            };
            // Each LargeImage is a WPF pack URI naming a resource compiled into the ObbeBex
            // assembly; the path after component must match where the image sits in the project.
            disconnectFrom.SetContextualHelp(new ContextualHelp(ContextualHelpType.Url, urid));
            mepPanel.AddItem(disconnectFrom);
            mepPanel.AddSeparator();
            // Connect By pipes
            PushButtonData connectBy = new PushButtonData("Connect By", "Connect\nBy", addinAssembly, typeof(ObbeBex.MEP.ConnectBy_F.ConnectPipes).FullName)
            {
                ToolTip = "Select Three Elements to Align the second element in front the first Element and they will be connected via the third Element (Pipe or Duct or Tray or Conduit). Then press Esc when finished",
                LargeImage = new BitmapImage(new Uri(@"pack://application:,,,/ObbeBex;component/MEP/ConnectBy_F/icon.png")),
            };
            connectBy.SetContextualHelp(new ContextualHelp(ContextualHelpType.Url, urib));
            mepPanel.AddItem(connectBy);
            mepPanel.AddSeparator();
            ///M.E.P
            PushButtonData matchCurve = new PushButtonData("Match Curve Level", "Match\nCurve", addinAssembly, typeof(MatchCurve).FullName)
            {
                ToolTip = "Select Source Curve then the Curves to be matched. Then press Esc when finished",
                LargeImage = new BitmapImage(new Uri(@"pack://application:,,,/ObbeBex;component/MEP/MatchCurve_F/icon.png"))
            };
            matchCurve.SetContextualHelp(new ContextualHelp(ContextualHelpType.Url, uria));
            mepPanel.AddItem(matchCurve);
            ///Piping
            RibbonPanel pipingPanel = application.CreateRibbonPanel(groupname, "Piping");
            // Two classes named ConnectPipes are used, one in the ConnectBy_F namespace and one in
            // ConnectPipes_F. Both namespaces are imported, so each reference is written with its
            // full namespace to pick the right one.
            PushButtonData connectPipes = new PushButtonData("Connect Pipes", "Connect\nPipes", addinAssembly, typeof(ObbeBex.MEP.ConnectPipes_F.ConnectPipes).FullName)
            {
                ToolTip = "Select Two Pipes then press Esc to Create a vertical pipe connecting two Horizontal pipes in different levels. Then press Esc when finished",
                LargeImage = new BitmapImage(new Uri(@"pack://application:,,,/ObbeBex;component/MEP/ConnectPipes_F/icon.png"))
            };
            // This button uses the bare base address with no "?t=" suffix.
            connectPipes.SetContextualHelp(new ContextualHelp(ContextualHelpType.Url, uritu));
            pipingPanel.AddItem(connectPipes);
            pipingPanel.AddSeparator();
            // Fire Sizing gets no contextual help, unlike its neighbours.
            PushButtonData fireSizing = new PushButtonData("Fire Sizing", "Fire\nSizing", addinAssembly, typeof(FF).FullName)
            {
                ToolTip = "Size Fire Network",
                LargeImage = new BitmapImage(new Uri(@"pack://application:,,,/ObbeBex;component/MEP/FF_F/icon.png"))
            };
            pipingPanel.AddItem(fireSizing);
            pipingPanel.AddSeparator();
            PushButtonData splitter = new PushButtonData("Splitter", "Splitter", addinAssembly, typeof(SplitByFormmini).FullName)
            {
                ToolTip = "Select Pipe to Split it Equally for Specific Length or Move Splits with Pipe selection",
                LargeImage = new BitmapImage(new Uri(@"pack://application:,,,/ObbeBex;component/MEP/Split_F/icon.png"))
            };
            splitter.SetContextualHelp(new ContextualHelp(ContextualHelpType.Url, urie));
            // Splitter is the last item on the Piping panel; the Ducting panel created next holds
            // only the Change Ashrae button.
            pipingPanel.AddItem(splitter);
            ///Ducting
            RibbonPanel ductingPanel = application.CreateRibbonPanel(groupname, "Ducting");
            PushButtonData changeAshrae = new PushButtonData("Change Ashrae", "Change\nAshrae", addinAssembly, typeof(ASH).FullName)
            {
                ToolTip = "Select new value for Ashrae Coeffecient by reading value from text parameter",
                LargeImage = new BitmapImage(new Uri(@"pack://application:,,,/ObbeBex;component/MEP/ASH_F/icon.png"))
            };
            changeAshrae.SetContextualHelp(new ContextualHelp(ContextualHelpType.Url, urif));
            ductingPanel.AddItem(changeAshrae);
            ///Electrical
            RibbonPanel electricalPanel = application.CreateRibbonPanel(groupname, "Electrical");
            // The internal name "Flip Families" differs from the visible label "Flipper"; only the
            // label is shown on the ribbon.
            PushButtonData flipper = new PushButtonData("Flip Families", "Flipper", addinAssembly, typeof(Fliper).FullName)
            {
                ToolTip = "Select Families to Flip or UnFlip",
                LargeImage = new BitmapImage(new Uri(@"pack://application:,,,/ObbeBex;component/MEP/Fliper_F/icon.png"))
            };
            flipper.SetContextualHelp(new ContextualHelp(ContextualHelpType.Url, urig));
            electricalPanel.AddItem(flipper);
            ///Structure
            RibbonPanel structurePanel = application.CreateRibbonPanel(groupname, "Structure");
            // This button runs JoinIntersect, which joins the geometry of intersecting elements
            // picked by rectangle from the allowed categories.
            PushButtonData joinIntersects = new PushButtonData("Join Intersects", "Join\nIntersects", addinAssembly, typeof(JoinIntersect).FullName)
            {
                ToolTip = "Select All Structural / Architectural elements to be joined",
                LargeImage = new BitmapImage(new Uri(@"pack://application:,,,/ObbeBex;component/STR/JoinIntersect_F/icon.png"))
            };
            joinIntersects.SetContextualHelp(new ContextualHelp(ContextualHelpType.Url, urih));
            structurePanel.AddItem(joinIntersects);
            ///Coordination
            RibbonPanel coordinationPanel = application.CreateRibbonPanel(groupname, "Coordination");
            PushButtonData measure = new PushButtonData("Measure", "Measure", addinAssembly, typeof(TPL).FullName)
            {
                ToolTip = "Select References to get Measurment. more selectiones will be summed and showed below Then press Esc when finished",
                LargeImage = new BitmapImage(new Uri(@"pack://application:,,,/ObbeBex;component/CR/TPL_F/icon.png"))
            };
            measure.SetContextualHelp(new ContextualHelp(ContextualHelpType.Url, urii));
            coordinationPanel.AddItem(measure);
            coordinationPanel.AddSeparator();
            // Link ELEMENT ID
            PushButtonData elementId = new PushButtonData("Element ID", "Element\nID", addinAssembly, typeof(LinkEID).FullName)
            {
                ToolTip = "Select Linked Element to get it's ID and it will be copied to clipboard",
                LargeImage = new BitmapImage(new Uri(@"pack://application:,,,/ObbeBex;component/CR/LinkEID_F/icon.png"))
            };
            elementId.SetContextualHelp(new ContextualHelp(ContextualHelpType.Url, urij));
            coordinationPanel.AddItem(elementId);
            coordinationPanel.AddSeparator();
            PushButtonData rotateSectionBox = new PushButtonData("Rotate SB", "Rotate\nSB", addinAssembly, typeof(RotateSB).FullName)
            {
                ToolTip = "Select the face of required direction. The axis of rotation is around the center of SectionBox.",
                LargeImage = new BitmapImage(new Uri(@"pack://application:,,,/ObbeBex;component/CR/RotateSB_F/icon.png"))
            };
            rotateSectionBox.SetContextualHelp(new ContextualHelp(ContextualHelpType.Url, urik));
            coordinationPanel.AddItem(rotateSectionBox);
            coordinationPanel.AddSeparator();
            PushButtonData orientView = new PushButtonData("Orient View", "Orient\nView", addinAssembly, typeof(OrientV).FullName)
            {
                ToolTip = "Select the face of required direction of orientation.",
                LargeImage = new BitmapImage(new Uri(@"pack://application:,,,/ObbeBex;component/CR/OrientV_F/icon.png"))
            };
            orientView.SetContextualHelp(new ContextualHelp(ContextualHelpType.Url, urii1));
            coordinationPanel.AddItem(orientView);
            coordinationPanel.AddSeparator();
            // The Viewer button sits on the Coordination panel although its icon resource lives
            // under the VALRALIN folder; the pack URI path and the command namespace do not depend
            // on which panel holds the button.
            PushButtonData viewer = new PushButtonData("View Elements", "Viewer", addinAssembly, typeof(ViewSelect).FullName)
            {
                ToolTip = "Select Elements with Id or Pick them or select with filter or filter selected to zoom them or view in 3D or select them",
                LargeImage = new BitmapImage(new Uri(@"pack://application:,,,/ObbeBex;component/VALRALIN/ElSelection_F/icon.png"))
            };
            viewer.SetContextualHelp(new ContextualHelp(ContextualHelpType.Url, urii5));
            coordinationPanel.AddItem(viewer);
            //Parameters
            RibbonPanel parametersPanel = application.CreateRibbonPanel(groupname, "Parameters");
            PushButtonData count = new PushButtonData("Count", "Count", addinAssembly, typeof(Num).FullName)
            {
                ToolTip = "Numerate Elements in a text Parameter",
                LargeImage = new BitmapImage(new Uri(@"pack://application:,,,/ObbeBex;component/VALRALIN/Num_F/icon.png"))
            };
            count.SetContextualHelp(new ContextualHelp(ContextualHelpType.Url, urii2));
            parametersPanel.AddItem(count);
            parametersPanel.AddSeparator();
            PushButtonData transferParameters = new PushButtonData("Transfer Parameters", "Transfer\nParameters", addinAssembly, typeof(Trans).FullName)
            {
                ToolTip = "Transfer Shared Parameters Between Linked Documents",
                LargeImage = new BitmapImage(new Uri(@"pack://application:,,,/ObbeBex;component/VALRALIN/Trans_F/icon.png"))
            };
            // Transfer Parameters binds to Trans and takes help suffix urii4; suffix names and
            // panels are unrelated, since urii5 belongs to Viewer on the Coordination panel.
            transferParameters.SetContextualHelp(new ContextualHelp(ContextualHelpType.Url, urii4));
            parametersPanel.AddItem(transferParameters);
            parametersPanel.AddSeparator();
            PushButtonData copyValues = new PushButtonData("Copy Values", "Copy\nValues", addinAssembly, typeof(CopyP).FullName)
            {
                ToolTip = "Select Elements with Id or Pick them or select with filter or filter selected to Copy Parameter Values of Selected Elements for all Links and Document to another parameter",
                LargeImage = new BitmapImage(new Uri(@"pack://application:,,,/ObbeBex;component/VALRALIN/CopyP_F/icon.png"))
            };
            copyValues.SetContextualHelp(new ContextualHelp(ContextualHelpType.Url, urii6));
            parametersPanel.AddItem(copyValues);
            parametersPanel.AddSeparator();
            // The to Revit and To Excel buttons use two different icons from the same RtoE_F
            // folder and run the separate classes RtoExR and RtoEx. Neither of them sets
            // contextual help.
            PushButtonData toRevit = new PushButtonData("to Revit", "to\nRevit", addinAssembly, typeof(RtoExR).FullName)
            {
                ToolTip = "Export Revit Schedule to Excel, Edit it then Import Changes back to Revit until another schedule is exported",
                LargeImage = new BitmapImage(new Uri(@"pack://application:,,,/ObbeBex;component/VALRALIN/RtoE_F/icon2.png"))
            };
            
            
            parametersPanel.AddItem(toRevit);
            parametersPanel.AddSeparator();
            PushButtonData toExcel = new PushButtonData("To Excel", "To\nExcel", addinAssembly, typeof(RtoEx).FullName)
            {ToolTip = "Export Revit Schedule to Excel", 
                LargeImage = new BitmapImage(new Uri(@"pack://application:,,,/ObbeBex;component/VALRALIN/RtoE_F/icon1.png"))
            };
           
            parametersPanel.AddItem(toExcel);
            parametersPanel.AddSeparator();
            //Data Eraction
            PushButtonData extractData = new PushButtonData("Extract Data", "Extract\nData", addinAssembly, typeof(BOQForm).FullName)
            {
                ToolTip = "Select Elements with Id or Pick them or select with filter or filter selected  to Extract Data and view them with sorting for selected elements and export to Excel",
                LargeImage = new BitmapImage(new Uri(@"pack://application:,,,/ObbeBex;component/VALRALIN/Extr_F/icon.png"))
            };
            // Extract Data is the final Parameters button and uses urii7, the highest suffix
            // value, 1039.
            extractData.SetContextualHelp(new ContextualHelp(ContextualHelpType.Url, urii7));
            parametersPanel.AddItem(extractData);
            //Info
            RibbonPanel infoPanel = application.CreateRibbonPanel(groupname, "Info");
            // Created By runs the ID command from this assembly's root namespace, and its icon is
            // taken from the assembly root rather than a tool folder.
            PushButtonData createdBy = new PushButtonData("Created By", "Created\nBy", addinAssembly, typeof(ID).FullName)
            {
                ToolTip = "Created By",
                LargeImage = new BitmapImage(new Uri(@"pack://application:,,,/ObbeBex;component/favicon.png"))
            };
            // The Info panel is created last, so it appears at the right end of the tab.
            infoPanel.AddItem(createdBy);

        }
    }
}

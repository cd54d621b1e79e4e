// Stand-in for a manufacturer's PK library (outside code): the library's window group, which groups the
// windows of each window set into a mull group (wrapped, without wrapping questions) and has a grille engine.
using System;
using ZALDETIA.CommonLibrary;
using ZALDETIA.ParadigmPlus;

namespace SamplePK
{
    [Serializable]
    public class SampleWindowGroup : WindowGroup
    {
        public SampleWindowGroup()
        {
            WindowSets = new WindowSetList();
            Quantity = 1;
            LibraryObject = new VSALibrary();
            GrilleEngine = new clsGrilleEngine();
        }

        public override void CalcMullWindowGroups(bool p0)
        {
            mullWindowGroups = new MullWindowGroupList();
            foreach (AWindowset oSet in WindowSets)
            {
                mullWindowGroups.Add(new SampleMullWindowGroup { ID = oSet.ID, Windows = oSet.Windows, WrappingDLL = new VSAWrapping { QuestionGroups = new QuestionGroupList() }, CommonDLL = new VSACommon() });
            }
        }
    }

    /// <summary>The windows of one window set, mulled together.</summary>
    [Serializable]
    public class SampleMullWindowGroup : AMullWindowGroup
    {
    }
}

/*
 * Tutorial command that reuses OpenTutorialBox's flow under the name "faceTutorialBox". It
 * overrides window creation so that a FaceTutorialBox is shown. create returns a new instance each
 * time it is called.
 */
using ni.game.based;
using ni.ui;
using rescueteam.ui;

using ni.manuscript.expressions.functions;

using ni.game.based.text;

using ni.utils.math;

using rescueteam.logic;
using ni.game.logic;
namespace rescueteam.manuscript
{
    public class OpenFaceTutorialBox : OpenTutorialBox
    {
        public OpenFaceTutorialBox() : base("faceTutorialBox")
        {
        }

        public override ni.manuscript.expressions.IManuscriptExpression create()
        {
            return new OpenFaceTutorialBox();
        }


        protected override void createMessageBox()
        {
            myMessageWindow = BaseObject.createObject<FaceTutorialBox>(null, true);
        }
    }
}

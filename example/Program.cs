// The host's part (what Unity does): starts the game, feeds typed commands, prints what a player would see.
using System;
using System.Collections.Generic;
using System.Linq;
using ni.animation.mesh;
using ni.events;
using ni.game.achievements;
using ni.game.based;
using ni.game.based.text;
using ni.game.based.ui;
using ni.game.gameresources.events;
using ni.game.logic;
using ni.manuscript;
using ni.ui;
using ni.utils.calc;
using ni.utils.str;
using rescueteam;

// Boots the game and advances it once by 20 before reading any input, so the first command meets a
// game that has already stepped once.
RescueTeamBootManager game = new RescueTeamBootManager();
game.Start();
GameServices.advance(20);
string line;
// Commands are read until standard input ends and ReadLine returns null; only then does the game
// get its quit call.
while ((line = Console.ReadLine()) != null)
{
    // Runs of spaces collapse, so "click   ok" splits into ["click", "ok"]; blank lines and lines
    // whose first word starts with # are skipped without being echoed.
    string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
    if (words.Length == 0 || words[0].StartsWith("#"))
    {
        continue;
    }
    Console.WriteLine("> " + line.Trim());
    // Commands that need no argument see an empty string here.
    string argument = words.Length > 1 ? words[1] : "";
    // Commands that end in break get one shared advance of 20 after the switch, so their effects
    // show up before the next command; wait, screen, profile and unknown commands use continue and
    // skip that advance.
    switch (words[0])
    {
        case "wait":
            // A missing or non-numeric argument makes int.Parse throw, which ends the program.
            GameServices.advance(int.Parse(argument));
            continue;
        case "screen":
            printScreen();
            continue;
        case "profile":
            Console.WriteLine(GameServices.Profiles.getValues().ToJsonString());
            continue;
        case "action":
            GameServices.Events.fireEvent(new ActionEvent(argument, null));
            break;
        case "click":
            if (argument == "level")
            {
                // Passing null for both target and collider clicks the level itself rather than a
                // named object.
                GameServices.Windows.click(null, null);
            }
            else
            {
                BaseObject target = find(argument);
                // When find returns null, target?.collider is null too, so an unknown name still
                // reaches the click as (null, null), the same call that "click level" makes.
                GameServices.Windows.click(target, target?.collider);
            }
            break;
        case "hover":
            find(argument)?.hoverEnter();
            break;
        case "leave":
            find(argument)?.hoverLeave();
            break;
        case "key":
            game.keyPressed(argument);
            break;
        case "trigger":
            // A third word becomes a boxed int when it parses and stays a string otherwise; with
            // no third word the parameter is null. "trigger done 3" passes 3, "trigger done x"
            // passes "x".
            object parameter = words.Length > 2 ? (int.TryParse(words[2], out int number) ? number : words[2]) : null;
            GameServices.Events.fireEvent(new TriggerCompletedEvent(argument, parameter));
            break;
        case "resource":
            // The amount is the third word; leaving it out throws an index error.
            GameServices.Events.fireEvent(new ResourceSetEvent(Str.create(argument), int.Parse(words[2])));
            break;
        case "resize":
            // The size is set and advanced once before the three events fire in this order; the
            // shared advance after the switch then runs as well.
            ni.camera.CameraUtils.setScreenSize(int.Parse(argument), int.Parse(words[2]));
            GameServices.advance(20);
            GameServices.Events.fireEvent(new ChangeResolutionEvent());
            GameServices.Events.fireEvent(new ScreenSizeChangedEvent());
            GameServices.Events.fireEvent(new ResolutionAdjustedEvent());
            break;
        case "script":
            // Every word after the script name is passed on as its arguments; a false result means
            // run found no such command.
            if (!Manuscript.run(argument, words.Skip(2).ToList()))
            {
                Console.WriteLine("no script command " + argument);
            }
            break;
        default:
            Console.WriteLine("unknown command; use wait, action, click, hover, leave, key, trigger, resource, resize, script, screen, profile");
            continue;
    }
    GameServices.advance(20);
}
game.OnApplicationQuit();

// Open windows are searched first and a level entity's mesh only second, so a window object wins
// over an entity with the same name; with no level loaded, only windows are searched.
BaseObject find(string name)
{
    BaseObject found = GameServices.Windows.findObject<BaseObject>(name);
    LevelObject level = LevelObject.getLevelObject();
    found ??= level?.entities.FirstOrDefault(entity => entity.name == name)?.mesh;
    if (found == null)
    {
        Console.WriteLine("nothing active named " + name);
    }
    return found;
}

// Prints the open windows first, then the other active registered objects, each with its child
// tree; level details follow only while a level exists.
void printScreen()
{
    foreach (UIWindowBaseObject window in GameServices.Windows.getOpenWindows())
    {
        Console.WriteLine("window " + window.name + " (" + window.GetType().Name + ")" + place(window));
        printChildren(window, "  ");
    }
    foreach (BaseObject registered in GameServices.getRegisteredObjects().Where(obj => obj.isActive() && obj is not UIWindowBaseObject))
    {
        string title = registered is MapInfoPopup popup ? " \"" + popup.title + "\"" : "";
        Console.WriteLine("object " + registered.name + " (" + registered.GetType().Name + ")" + title + place(registered));
        printChildren(registered, "  ");
    }
    LevelObject level = LevelObject.getLevelObject();
    if (level == null)
    {
        return;
    }
    Console.WriteLine("level " + level.getLevelNum() + (a.GamePauseState.isPaused() ? " (paused)" : "") + ", time " + GameServices.getLevelTime() + " ms");
    // Variables whose value is 0 are left out.
    foreach (CalcVarBase variable in GameServices.Variables.getVariables(null).Where(v => v.getValue() != 0))
    {
        Console.WriteLine("  variable " + variable.getName() + " = " + variable.getValue());
    }
    foreach (D.Entity entity in level.entities)
    {
        SpeedComponent speed = entity.getComponent<SpeedComponent>(SpeedComponent.KEY);
        UnitWorkComponent work = entity.getComponent<UnitWorkComponent>(UnitWorkComponent.KEY);
        // Each part is shown by its sequence name, with " hidden" added when that part is
        // inactive.
        string parts = string.Join(", ", entity.mesh.getParts().Select(part => part.mySequenceName + (part.mySequencePart.isActive() ? "" : " hidden")));
        // The speed providers are called at print time and shown only when set; circles counts the
        // mesh children whose name starts with "circle_".
        Console.WriteLine("  entity " + entity.name + ": role " + EntityUtils.getRole(entity)
            + (speed.speedProvider != null ? ", speed " + speed.speedProvider() : "")
            + (work.jobSpeedProvider != null ? ", job speed " + work.jobSpeedProvider() : "")
            + (parts.Length > 0 ? ", parts " + parts : "")
            + ", circles " + entity.mesh.getChildren().Count(child => child.name.StartsWith("circle_")));
    }
}

// Walks the tree depth-first, indenting each level two more spaces; a MeshAnimator directly under
// a MeshAnimatorObject is left out.
void printChildren(BaseObject parent, string indent)
{
    foreach (BaseObject child in parent.getChildren())
    {
        if (child is MeshAnimator && parent is MeshAnimatorObject)
        {
            continue;
        }
        string text = child is TextObjectTMP textObject ? " \"" + textObject.getText() + "\"" : "";
        string mesh = child is MeshAnimatorObject meshObject && meshObject.getMesh() != null ? " mesh " + meshObject.getMesh() : "";
        string state = (child.isActive() ? "" : " inactive") + (child is NIButtonMesh button && !button.isEnabled() ? " disabled" : "");
        Console.WriteLine(indent + child.name + text + mesh + place(child) + state);
        printChildren(child, indent + "  ");
    }
}

// Position is shown only when local x or y is non-zero, rounded to two places, and scale only when
// x-scale is not 1. Position (1.234, 0) at scale 1 prints " at 1.23 0".
string place(BaseObject obj)
{
    UnityEngine.Vector3 at = obj.transform.localPosition;
    float scaleX = obj.transform.localScale.x;
    return (at.x != 0 || at.y != 0 ? " at " + Math.Round(at.x, 2) + " " + Math.Round(at.y, 2) : "")
        + (scaleX != 1 ? " scale " + Math.Round(scaleX, 2) : "");
}

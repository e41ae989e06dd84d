/*
 * Adds an in-game menu of police-themed actions to a script run by the game's script host. The
 * constructor reads four keys from the script's settings and binds only the toggle key; ToggleMenu
 * then attaches or detaches Menu_PerFrameDrawing and Menu_KeyDown together, so the list is drawn
 * and the other keys are handled only while isMenuOn is true. Menu_KeyDown moves menuSelection
 * and, on the selection key, passes it through a switch to one private action method, while
 * Menu_PerFrameDrawing reads the same index every frame to colour the chosen row red. Each action
 * changes the world, the player's model or the player's vehicle and then prints a short on-screen
 * message.
 */
using GTA;
using GTA.Native;
using System;
using System.Windows.Forms;
using System.Drawing;

// MENU TEMPLATE

public class PoliceMenu : Script
{
    //stores the keyboard key for toggling the menu
    Keys toggleMenuKey; 
    //stores the keyboard key for selecting a menu item
    Keys selectionKey;
    //Keys for menu Items
    Keys menuUpKey;
    /// <summary>
    /// Both navigation keys only take effect while Menu_KeyDown is attached, that is, while the
    /// menu is shown.
    /// </summary>
    Keys menuDownKey;
           
    //the menu's items  -  string[]
    String[] menuItems =  {"Spawn Police Car", "Spawn Noose", "Spawn FBI", "Spawn Noose Stockade", "Spawn Police Patriot", "Spawn Police Boat",
                           "Change PED To State Trooper", "Change PED To Cop", "Repair Car", "Wash Car", "Heal Player", "Credits"};

    //the menu selection index
    int menuSelection;
    //on-off switch for the menu
    bool isMenuOn = false;

    //the X and Y coordinates of the menu relative to the entire game window  -  float
    float x, y;
    //the spacing between menu items on the screen  -  float
    /* just a note, for any screen resolution there should be an odd number of consecutive
     * menu item spacings or the last one will be at the bottom edge of the screen */
    float spacing;
    
    //constructor
    public PoliceMenu()
    {
        // spacing is a fifth of the window height, and rows are placed at tenths of it: with a
        // 1080-pixel-high window spacing is 216, so rows are 21.6 pixels apart.
        spacing = Game.Resolution.Height / 5.0f;
        // The list's top-left corner sits 10% in from the left and top edges, e.g. x = 192 and y =
        // 108 for a 1920x1080 window; these are read once here and stay fixed afterwards.
        x = Game.Resolution.Width * 0.1f;
        y = Game.Resolution.Height * 0.1f;

        // Each key is looked up in the script's settings by name, with the second argument used as
        // the default.
        toggleMenuKey = Settings.GetValueKey("TOGGLE_MENU_KEY", Keys.F1);
        selectionKey = Settings.GetValueKey("SELECTION_KEY", Keys.Enter);
        menuUpKey = Settings.GetValueKey("MENU_UP__KEY", Keys.NumPad8);
        menuDownKey = Settings.GetValueKey("MENU_DOWN_KEY", Keys.NumPad2);

        // Only the toggle key is bound here; the navigation and selection keys act only through
        // Menu_KeyDown, which ToggleMenu attaches when the menu opens.
        BindKey(toggleMenuKey, false, false, false, ToggleMenu);
    }

    private void Police()
    {
        // Around(10f) picks a point near the player and GetNextPositionOnStreet moves it onto a
        // street, so the vehicle appears on a nearby road; the other spawn methods repeat this
        // pattern.
        Vector3 spawnPosition = World.GetNextPositionOnStreet(Player.Character.Position.Around(10f));
        World.CreateVehicle(new Model("POLICE"), spawnPosition);
        // Prints the message through the native call with "STRING" as the text entry, the literal
        // message, 3000 as the display time and 1 as the last argument; every action below uses
        // this same four-parameter form.
        Function.Call("PRINT_STRING_WITH_LITERAL_STRING_NOW", new Parameter[4]
        {
            new Parameter("STRING"),
            new Parameter("Police Spawed"),
            new Parameter(3000),
            new Parameter(1)
        }
        );
        }

    private void Noose()
    {
        Vector3 spawnPosition = World.GetNextPositionOnStreet(Player.Character.Position.Around(10f));
        World.CreateVehicle(new Model("NOOSE"), spawnPosition);
        Function.Call("PRINT_STRING_WITH_LITERAL_STRING_NOW", new Parameter[4]
        {
            new Parameter("STRING"),
            new Parameter("Noose Spawned"),
            new Parameter(3000),
            new Parameter(1)
        }
        );
    }

    private void FBI()
    {
        Vector3 spawnPosition = World.GetNextPositionOnStreet(Player.Character.Position.Around(10f));
        World.CreateVehicle(new Model("FBI"), spawnPosition);
        Function.Call("PRINT_STRING_WITH_LITERAL_STRING_NOW", new Parameter[4]
        {
            new Parameter("STRING"),
            new Parameter("FBI Spawned"),
            new Parameter(3000),
            new Parameter(1)
        }
        );
    }

    private void NStockade()
    {
        Vector3 spawnPosition = World.GetNextPositionOnStreet(Player.Character.Position.Around(10f));
        World.CreateVehicle(new Model("NSTOCKADE"), spawnPosition);
        Function.Call("PRINT_STRING_WITH_LITERAL_STRING_NOW", new Parameter[4]
        {
            new Parameter("STRING"),
            new Parameter("Noose Stockade Spawned"),
            new Parameter(3000),
            new Parameter(1)
        }
        );
    }

    private void PolPatriot()
    {
        Vector3 spawnPosition = World.GetNextPositionOnStreet(Player.Character.Position.Around(10f));
        World.CreateVehicle(new Model("POLPATRIOT"), spawnPosition);
        Function.Call("PRINT_STRING_WITH_LITERAL_STRING_NOW", new Parameter[4]
        {
            new Parameter("STRING"),
            new Parameter("Police Patriot Spawned"),
            new Parameter(3000),
            new Parameter(1)
        }
        );
    }

    private void PoliceBoat()
    {
        Vector3 spawnPosition = World.GetNextPositionOnStreet(Player.Character.Position.Around(10f));
        // The boat entry spawns the PREDATOR model but still uses the same street search as the
        // land vehicles.
        World.CreateVehicle(new Model("PREDATOR"), spawnPosition);
        Function.Call("PRINT_STRING_WITH_LITERAL_STRING_NOW", new Parameter[4]
        {
            new Parameter("STRING"),
            new Parameter("Predator Spawned"),
            new Parameter(3000),
            new Parameter(1)
        }
        );
    }

    private void Strooper()
    {
        // Replaces the player's model by its name string, whereas Cop uses the predefined
        // Model.BasicCopModel value.
        Player.Model = "M_Y_STROOPER";
        Function.Call("PRINT_STRING_WITH_LITERAL_STRING_NOW", new Parameter[4]
        {           
            new Parameter("STRING"),
            new Parameter("Model Changed To State Trooper"),
            new Parameter(3000),
            new Parameter(1)
        }
        );
    }

    private void Cop()
    {
        Player.Model = Model.BasicCopModel;
        Function.Call("PRINT_STRING_WITH_LITERAL_STRING_NOW", new Parameter[4]
        {
            new Parameter("STRING"),
            new Parameter("Model Changed To Cop"),
            new Parameter(3000),
            new Parameter(1)
        }
        );
    }

    private void Repair()
    {
        // On foot there is no current vehicle, so the method returns before repairing and shows no
        // message.
        if (Player.Character.CurrentVehicle == null) return;
        Player.Character.CurrentVehicle.Repair();
        Function.Call("PRINT_STRING_WITH_LITERAL_STRING_NOW", new Parameter[4]
        {
            new Parameter("STRING"),
            new Parameter("Vehicle Repaired!"),
            new Parameter(3000),
            new Parameter(1)
        }
        );
    }

    private void Wash()
    {
        // Same early return as Repair: without a current vehicle nothing is washed and no message
        // appears.
        if (Player.Character.CurrentVehicle == null) return;
        Player.Character.CurrentVehicle.Wash();
        Function.Call("PRINT_STRING_WITH_LITERAL_STRING_NOW", new Parameter[4]
        {
            new Parameter("STRING"),
            new Parameter("Vehicle Washed!"),
            new Parameter(3000),
            new Parameter(1)
        }
        );
    }

    private void Heal()
    {
        // Health and armor are both set to 1000 outright rather than increased by an amount.
        Player.Character.Health = 1000;
        Player.Character.Armor = 1000;
        Function.Call("PRINT_STRING_WITH_LITERAL_STRING_NOW", new Parameter[4]
        {
            new Parameter("STRING"),
            new Parameter("Player Healed!"),
            new Parameter(3000),
            new Parameter(1)
        }
        );
    }

    private void Credits()
    {
        
        // Credits shows its text twice: through DisplayText with 20000, and through the same print
        // call as the other actions with 3000.
        Game.DisplayText("Mod By Sample Studio", 20000);
        Function.Call("PRINT_STRING_WITH_LITERAL_STRING_NOW", new Parameter[4]
        {
            new Parameter("STRING"),
            new Parameter("Mod By Sample Studio!"),
            new Parameter(3000),
            new Parameter(1)
        }
        );
    }

    //event handler for keydowns
    void Menu_KeyDown(object sender, GTA.KeyEventArgs e)
    {
        
        //if it's the menu key...
        if (e.Key == menuUpKey)
        {
            //move up on the menu
            menuSelection--;
        }

        // Up and down change the index by one with no wrap or clamp, so repeated presses can take
        // it below 0 or above 11; then no row is drawn red and the selection key matches no case.
        if (e.Key == menuDownKey)
        {
            //move down on the menu
            menuSelection++;
        }

        //if it's the selection key
        if (e.Key == selectionKey)
        {

            // The case numbers must line up with the positions in menuItems, since the same index
            // picks both the highlighted text and the action; e.g. index 5 is drawn as "Spawn
            // Police Boat" and calls PoliceBoat.
            switch (menuSelection)
            {
                case 0:
                    Police();
                    break;
                case 1:
                    Noose();
                    break;
                case 2:
                    FBI();
                    break;
                case 3:
                    NStockade();
                    break;
                case 4:
                    PolPatriot();
                    break;
                case 5:
                    PoliceBoat();
                    break;
                case 6:
                    Strooper();
                    break;
                case 7:
                    Cop();
                    break;
                case 8:
                    Repair();
                    break;
                case 9:
                    Wash();
                    break;
                case 10:
                    Heal();
                    break;
                case 11:
                    Credits();
                    break;                    
            }
        }
    }

    //event handler for drawing
    void Menu_PerFrameDrawing(object sender, GraphicsEventArgs e)
    {
        //draw the menu items to the screen through the dxEventArgs
        e.Graphics.DrawText(menuItems[0], x, y, menuSelection == 0 ? Color.Red : Color.White);
        // Row i is drawn at y + spacing * 0.1 * i, a step of one fiftieth of the window height; on
        // a 1080-pixel window the last row (i = 11) lands at 108 + 237.6 = 345.6.
        e.Graphics.DrawText(menuItems[1], x, y + spacing * 0.1f, menuSelection == 1 ? Color.Red : Color.White);
        e.Graphics.DrawText(menuItems[2], x, y + spacing * 0.2f, menuSelection == 2 ? Color.Red : Color.White);
        e.Graphics.DrawText(menuItems[3], x, y + spacing * 0.3f, menuSelection == 3 ? Color.Red : Color.White);
        e.Graphics.DrawText(menuItems[4], x, y + spacing * 0.4f, menuSelection == 4 ? Color.Red : Color.White);
        e.Graphics.DrawText(menuItems[5], x, y + spacing * 0.5f, menuSelection == 5 ? Color.Red : Color.White);
        e.Graphics.DrawText(menuItems[6], x, y + spacing * 0.6f, menuSelection == 6 ? Color.Red : Color.White);
        e.Graphics.DrawText(menuItems[7], x, y + spacing * 0.7f, menuSelection == 7 ? Color.Red : Color.White);
        e.Graphics.DrawText(menuItems[8], x, y + spacing * 0.8f, menuSelection == 8 ? Color.Red : Color.White);
        e.Graphics.DrawText(menuItems[9], x, y + spacing * 0.9f, menuSelection == 9 ? Color.Red : Color.White);
        e.Graphics.DrawText(menuItems[10], x, y + spacing * 1.0f, menuSelection == 10 ? Color.Red : Color.White);
        e.Graphics.DrawText(menuItems[11], x, y + spacing * 1.1f, menuSelection == 11 ? Color.Red : Color.White);
    }

    //function to open and close the menu
    void ToggleMenu()
    {
        //reverse the on-off switch
        isMenuOn = !(isMenuOn);

        // Drawing and key handling are attached and detached together, so they start and stop as
        // one; menuSelection is not reset, so reopening keeps the last highlighted row.
        if (isMenuOn)
        {
            PerFrameDrawing += Menu_PerFrameDrawing;

            KeyDown += Menu_KeyDown;

        }

        else
        {
            // Removing the same method references undoes the += above, and because isMenuOn
            // alternates from false, each toggle pairs one add with one remove and handlers never
            // stack.
            PerFrameDrawing -= Menu_PerFrameDrawing;

            KeyDown -= Menu_KeyDown;
        }
    }

}  

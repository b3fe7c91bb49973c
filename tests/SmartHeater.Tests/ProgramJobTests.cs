/*
 * Drives the app's screens the way a user would, through the fixture's typed screen commands. The
 * tests add, edit, select and delete week and day programs for a newly created place and room.
 * Each Shows call runs its commands and then expects the given text on screen, and ShowsNo expects
 * the text to be absent. The steps chain from call to call, so each expectation also fixes the
 * screen the next commands start from.
 */
using System.Threading.Tasks;
using Xunit;

namespace SmartHeater.Tests
{
    /// <summary>
    /// The week and day programs as a user runs them, from a place on the typed screen.
    /// </summary>
    [Collection("Cloud")]
    public class ProgramJobTests : IAsyncLifetime
    {
        private readonly CloudFixture _app;

        public ProgramJobTests(CloudFixture app)
        {
            _app = app;
        }

        public Task InitializeAsync() => PlaceManager.Current.OnResumeAsync();

        public Task DisposeAsync()
        {
            // Returns the screen to its start before pausing, so a test that stops midway does not
            // leave the next one on a deeper page.
            _app.Home();
            return PlaceManager.Current.OnPausedAsync();
        }

        private string Shows(string text, params string[] commands) => _app.Shows(text, commands);

        private string ShowsNo(string text, params string[] commands) => _app.ShowsNo(text, commands);

        private async Task OpenNewPlaceWithRoom(string place, string room)
        {
            // The list's reload on resume is let settle first.
            Shows("=== PlaceCollectionViewModel");
            // The place is created through the manager, not the screen. The list shows names in
            // upper case, so the place is tapped and the room found by their upper-cased names.
            await PlaceManager.Current.CreatePlace(place);
            Shows("item: " + room.ToUpper(), "tap " + place.ToUpper(), "tap ADD ROOM", "type Room name: " + room, "tap Save");
        }

        [Fact]
        public async Task WeekPrograms_AddEditSaveAndSend_DeleteRefusedWhileUsedThenAllowed()
        {
            await OpenNewPlaceWithRoom("Manor", "Hall");
            // The place's edit page lists the default programs, among them Week away.
            Shows("item: Week away", "tap EDIT");
            Shows("item: Cabin week", "tap PlussIcon", "type Program name: Cabin week", "tap Save");

            // Selected and saved for the place: sent to its room.
            Shows("label: Cabin week\nlabel: Waiting", "tap Cabin week", "tap Save");
            // The room's row shows the program now set on the place.
            Shows("item: HALL | Cabin week");

            // Edited in the room: a day program per weekday, then saved and sent to the room's heaters.
            Shows("item: Monday | Work day", "tap HALL", "tap EDIT", "tap Pencil 4");
            // Monday is switched from Work day to Day away.
            Shows("item: Monday | Day away", "tap Monday", "tap Day away", "tap Save");
            Shows("label: PROGRAM\nlabel: Cabin week", "back", "tap Cabin week", "tap Save");

            // While the place uses Cabin week, deleting it raises an alert, and after accept the
            // program is still listed.
            Shows("alert: SmartHeater: This program cannot be deleted because it is used by ", "back", "tap EDIT", "tap MenuDots", "tap DeleteIcon 4");
            Shows("item: Cabin week", "accept");

            // Once the place runs Week at home, the same delete goes through and Cabin week is
            // gone.
            Shows("label: Week at home", "tap Week at home", "tap Save");
            ShowsNo("Cabin week", "tap EDIT", "tap MenuDots", "tap DeleteIcon 4");
            Shows("=== PlaceCollectionViewModel", "tap CANCEL", "back");
        }

        [Fact]
        public async Task DeletingTheSelectedProgram_LeavesNothingToSave()
        {
            await OpenNewPlaceWithRoom("Priory", "Cloister");
            Shows("item: Spare week", "tap EDIT", "tap PlussIcon", "type Program name: Spare week", "tap Save");
            // Selecting the new program enables SAVE. Deleting that selected program disables it
            // again, since no selection remains.
            Shows("button: SAVE\n", "tap Spare week");
            Shows("button: SAVE (disabled)", "tap MenuDots", "tap DeleteIcon 4");

            // The same check for a day program, reached through the room's edit page and Monday.
            Shows("item: Spare day", "tap CANCEL", "tap CLOISTER", "tap EDIT", "tap Pencil 1", "tap Monday",
                "tap PlussIcon", "type Program name: Spare day", "tap Save");
            Shows("button: SAVE\n", "tap Spare day");
            Shows("button: SAVE (disabled)", "tap MenuDots", "tap DeleteIcon 4");
        }

        [Fact]
        public async Task DayPrograms_AddEditEntries_DeleteRefusedWhileUsedThenAllowed()
        {
            await OpenNewPlaceWithRoom("Cottage", "Den");
            Shows("item: Late day", "tap DEN", "tap EDIT", "tap Pencil 1", "tap Monday", "tap PlussIcon", "type Program name: Late day", "tap Save");

            // A new day program starts with the entries 18° at 00:00 and 22° at 08:00.
            var day = Shows("item: 18°\n  icon: DeleteIcon 1\n  time: time 1 = 00:00", "tap Pencil 4");
            Assert.Contains("item: 22°\n  icon: DeleteIcon 2\n  time: time 2 = 08:00", day);
            // The second entry's control moves it from 22° to 22.5°.
            Shows("item: 22.5°", "tap U+F067 2");
            // Its time is moved from 08:00 to 09:30.
            Shows("time: time 2 = 09:30", "pick time 2: 09:30");
            // Adding an entry gives a third one at 10:30, an hour after the last, with the same
            // 22.5°.
            Shows("item: 22.5°\n  icon: DeleteIcon 3\n  time: time 3 = 10:30", "tap PlussIcon");
            // Deleting the first entry removes the 00:00 row.
            ShowsNo("00:00", "tap DeleteIcon 1");
            Shows("=== SelectDayProgramViewModel", "tap Save");
            // After saving and reopening, the entries are renumbered, so the 09:30 one is now
            // first.
            Shows("item: 22.5°\n  icon: DeleteIcon 1\n  time: time 1 = 09:30", "tap Pencil 4");

            Shows("item: Monday | Late day", "tap CANCEL", "tap Late day", "tap Save");
            // Once set on Monday of the room's Work week, the day program cannot be deleted, and
            // it stays after accept.
            Shows("alert: SmartHeater: This day program cannot be deleted because it is part of the program Work week.",
                "tap Monday", "tap MenuDots", "tap DeleteIcon 4");
            Shows("item: Late day", "accept");

            // With Monday back on Work day, the delete goes through.
            Shows("item: Monday | Work day", "tap Work day", "tap Save");
            ShowsNo("Late day", "tap Monday", "tap MenuDots", "tap DeleteIcon 4");
            Shows("=== EditWeekProgramViewModel", "tap CANCEL");
            Shows("=== RoomViewModel", "back", "tap CANCEL");
            Shows("=== PlaceCollectionViewModel", "back", "back");
        }
    }
}

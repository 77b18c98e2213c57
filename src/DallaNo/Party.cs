/*
 * Runs a two-team turn-based capture game on a square board whose edges wrap around, and publishes
 * every value the screen shows as entries in the string-keyed ports dictionary. Commands arrive as
 * string arrays through post, which routes them to setup choices, player clicks, timer steps and
 * turn changes. setup must run before the other commands because it creates the teams array that
 * every turn, timer and score method indexes. A team's score is kept as its live chip count:
 * new_chip adds one for the side to move and kill_chip takes one from the chip's owner. With the
 * computer as opponent, the guest's whole turn is played by machine_turn between two next_turn
 * calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DallaNo
{
	public class Party
	{
		#region Attributes
		public int CellSize = 30;
		public int field_size = 9;
		public int max_score = 41;
		public int life_level = 10;
		public int add_power = 2;
		public int move_power = 2;
		public int take_power = 2;
		public float game_duration = 360;
		public float life_duration = 120;
		public string time_flow = "global";
		public string initial_power = "random";
		public string game_mode = "with computer";
		public float guest_visibility = 1;
		public bool guest_visible = true;
		public float step = 0.2f;
		public int turn;
        public float TurnDuration = 5;
        public float PartyDuration = 5;
        public float TurnElapsed;
        public float NoveltyDecay = 0.25f;
        public Cell[,] cells;
		public Dictionary<string, object> ports = new Dictionary<string, object>();
		public Team[] teams;
		public bool started;
		public bool finished;
		public int turn_number;
		public Random random = new Random();
		/// <summary>
		/// Border cells get mirror boxes from make_mirror, kept here by grid position.
		/// </summary>
		private Dictionary<int[], Box> mirrors = new Dictionary<int[], Box>();
		public int HandicapCount;
		#endregion
		#region Methods
		public Party()
		{
		}

		private void set_game_duration()
		{
			// Worked example: the default PartyDuration of 5 gives 600 seconds for the game, then
			// life_duration = round(600 * 0.5 * 0.666) = round(199.8) = 200 seconds for a
			// full-life chip. start_game calls this, so these values replace any duration set
			// earlier through post.
			game_duration = 120 * PartyDuration;
			life_duration = (float) Math.Round(game_duration * 0.5f * 0.666f);
		}

		public void setup()
		{
			open();
		}

		public void update()
		{
			// Advances the game clock by one step, 0.2 seconds by default.
			if (advance(step))
			{
			}
		}

		public T port<T>(string name)
		{
			// A missing key or a value of another type both end in the catch, so callers get
			// default(T) rather than an exception.
			try
			{
				return (T)ports[name];
			}
			catch
			{
				return default(T);
			}
		}

		public void post(params string[] message)
		{
			// The first element names the command and the rest are its arguments; int.Parse and
			// float.Parse throw on arguments that are not numbers.
			switch (message[0])
			{
				case "step":
					update();
					// advance caps TurnElapsed at TurnDuration, so once a turn runs its full
					// length this test passes and the turn is handed over.
					if (TurnElapsed >= TurnDuration)
						post("done");
					break;
				case "go":
					chip_control(int.Parse(message[1]), int.Parse(message[2]), int.Parse(message[3]), int.Parse(message[4]));
					break;
				case "game duration choice":
					// The choice is given in minutes and stored in seconds, e.g. 6 becomes 360.
					game_duration = int.Parse(message[1]) * 60;
					break;
				case "life duration choice":
					life_duration = int.Parse(message[1]) * 60;
					break;
				case "time flow choice":
					time_flow = message[1].ToLower();
					break;
				case "initial power choice":
					initial_power = message[1].ToLower();
					break;
				case "field size choice":
					field_size = int.Parse(message[1]);
					break;
				case "game mode choice":
					game_mode = message[1].ToLower();
					break;
				case "guest visibility choice":
					guest_visibility = float.Parse(message[1]);
					break;
				case "done":
					next_turn();
					// Against the computer, a hand-over that lands on the guest runs the whole
					// machine turn at once and passes play straight back.
					if (game_mode == "with computer" && turn == Team.Guest)
					{
						update_guest_visibility();
						machine_turn();
						next_turn();
					}
					break;
				case "start":
					start_game();
					break;
				case "stop":
					end_game();
					break;
				case "ready":
					ready_game();
					break;
			}
		}

		public void update_guest_visibility()
		{
			// Values strictly between 0 and 1 act as a probability: 0.3 makes the guest visible on
			// about 30 percent of computer turns.
			if (guest_visibility == 1)
				guest_visible = true;
			else if (guest_visibility == 0)
				guest_visible = false;
			else
				guest_visible = guest_visibility > (float) random.NextDouble();
		}

		/// <summary>
		/// Coordinates are in screen pixels. Pressing and releasing on the same cell adds a chip to
		/// an empty cell, or takes an opponent chip that has at least five of the current team's
		/// chips around it. Ending one orthogonal step away moves one of the current team's chips
		/// into an empty cell.
		/// </summary>
		public void chip_control(int start_x, int start_y, int end_x, int end_y)
		{
			if (!in_game())
				return;

			Cell start_cell = pick_cell(start_x, start_y);
			// The end cell also matches mirror boxes, so a chip on the border can be dragged
			// across the wrapped edge.
			Cell end_cell = pick_cell(end_x, end_y, true);

			if (start_cell != null && end_cell != null)
			{
				// Distance is counted on the wrapped board, and a diagonal neighbour is at
				// distance 2, so only orthogonal moves pass the test below.
				int distance = cell_distance(start_cell, end_cell);
				if (distance == 0)
				{
					if (empty(start_cell))
						add_chip(start_cell);
					else if (!active(start_cell.Chip) && sum_neighbors(start_cell) >= 5)
						take_chip(start_cell);
				}
				else if (distance == 1 && !empty(start_cell) && empty(end_cell) && active(start_cell.Chip))
					move_chip(start_cell, end_cell);
			}
		}

		public void ready_game()
		{
			// Refreshes the scores and timers, so teams must already exist from setup.
			ports["start.visible"] = true;
			display_score(0);
			display_score(1);
			display_timer(0);
			display_timer(1);
		}

		public void start_game()
		{
			ports["start.visible"] = false;
			ports["done.visible"] = false;
			ports["stop.visible"] = false;
			ports["replay.visible"] = false;
			ports["back.visible"] = false;
			ports["next.visible"] = false;
			// Order matters: the field must be built before clear_field and SetHandicap touch
			// cells, and turn is reset to 0 only after the handicap chips have been placed.
			set_game_duration();
			setup_field();
			// Each team gets half the game time, 300 seconds with the default duration.
			teams[0].Timer = game_duration / 2;
			teams[1].Timer = game_duration / 2;
			display_timer(0);
			display_timer(1);
			teams[0].Score = 0;
			teams[1].Score = 0;
			started = true;
			finished = false;
			clear_field();
			SetHandicap();
			turn = 0;
			display_score(0);
			display_score(1);
			display_result(false);
			display_done(true);
			start_turn();
			TurnElapsed = 0f;
		}

		private void SetHandicap()
		{
			if (HandicapCount == 0)
				return;
			// new_chip gives chips to the side to move, so turn is pointed at the handicapped side
			// first. A positive count gives the owner that many random chips and a negative count
			// gives them to the guest.
			turn = HandicapCount > 0 ? Team.Owner : Team.Guest;
			for (int i = 0; i < Math.Abs(HandicapCount); i++)
				new_chip(find_random_empty_cell());
		}

		public void end_game()
		{
			end_turn();
			finished = true;
			ports["done.visible"] = false;
			ports["stop.visible"] = false;
			ports["start.visible"] = true;
			ports["replay.visible"] = true;
			display_result(true);
		}

		public bool advance(float tick)
		{
			if (!in_game())
				return false;
			// Only the timer of the side to move runs, and it stops at zero.
			teams[turn].Timer -= tick;
			if (teams[turn].Timer <= 0)
				teams[turn].Timer = 0.0f;
			display_timer(turn);
			// Against the computer the game ends when the owner's time is gone; in two-player mode
			// both timers must reach zero. A score of max_score also ends it, and 41 is more than
			// half the 81 cells of the default 9 by 9 field.
			if (teams[0].Timer == 0 && (game_mode == "with computer" || teams[1].Timer == 0)
				|| teams[0].Score >= max_score || teams[1].Score >= max_score)
			{
				end_game();
			}
			else
			{
				advance_life(tick);
				display_statistics(0);
				display_statistics(1);
                TurnElapsed += tick;
                if (TurnElapsed > TurnDuration)
                    TurnElapsed = TurnDuration;
                DisplayTurnElapsed();
			}
			return true;
		}

		public void advance_life(float life_tick)
		{
			for (int i = 0; i < field_size; i++)
			{
				for (int j = 0; j < field_size; j++)
				{
					Cell cell = cells[i, j];
					if (cell.Chip != null)
					{
						// Under "global" time every chip ages on every step; under any other
						// setting only the chips of the side to move age.
						if (time_flow == "global" || cell.Chip.Team == turn)
						{
							cell.Chip.Duration -= life_tick;
							if (cell.Chip.Duration < 0)
								cell.Chip.Duration = 0;
							// Life is the fraction of full life left, e.g. a chip with 100 seconds
							// left and life_duration 200 has Life 0.5.
							cell.Chip.Life = cell.Chip.Duration / life_duration;
                            // Novelty falls by 0.25 per step, so a new or just-moved chip goes
                            // from 1 to 0 in four steps.
                            cell.Chip.Novelty = Math.Max(0, cell.Chip.Novelty - NoveltyDecay);
							if (cell.Chip.Life <= 0)
								kill_chip(cell);
						}
					}
				}
			}
		}

		public void next_turn()
		{
			if (!in_game())
				return;
			// Captures happen before the hand-over, while turn still names the side that just
			// played, so that side takes every opponent chip it has surrounded.
			auto_take();
			end_turn();
			display_done(false);
			int other_team_number = other_team();
			// If the other team's time has run out the same team moves again, with its powers
			// refilled by start_turn.
			if (teams[other_team_number].Timer > 0)
				turn = other_team_number;
			start_turn();
			display_done(true);
            TurnElapsed = 0f;
		}

		public void machine_turn()
		{
			auto_add();
			auto_move();
			auto_take();
		}

		/// <summary>
		/// Refills the add, move and take allowances of the side to move; end_turn sets them back
		/// to zero.
		/// </summary>
		public void start_turn()
		{
			teams[turn].Add = add_power;
			teams[turn].Move = move_power;
			teams[turn].Take = take_power;
			display_turn(turn);
		}

		public void end_turn()
		{
			teams[turn].Add = 0;
			teams[turn].Move = 0;
			teams[turn].Take = 0;
			display_turn(turn);
		}

		public void add_chip(Cell cell)
		{
			if (teams[turn].Add == 0)
				return;
			// Each manual action spends one unit of the matching allowance and does nothing when
			// it is used up.
			teams[turn].Add--;
			display_add(turn);
			new_chip(cell);
		}

		public void new_chip(Cell cell)
		{
            teams[turn].Score++;
			display_score(turn);
			Chip chip = new Chip();
			chip.Team = turn;
			if (initial_power == "full")
				chip.Life = 1.0f;
			else
				chip.Life = random.Next(25, 101) / 100.0f;
			// E.g. Life 0.5 with life_duration 200 lasts 100 seconds.
			chip.Duration = life_duration * chip.Life;
			chip.Added = true;
            chip.Novelty = 1f;
            cell.Chip = chip;
		}

		public void move_chip(Cell start_cell, Cell end_cell)
		{
			if (teams[turn].Move == 0)
				return;
			teams[turn].Move--;
			display_move(turn);
			end_cell.Chip = start_cell.Chip;
			start_cell.Chip = null;
			end_cell.Chip.Moved = true;
            end_cell.Chip.Novelty = 1f;
        }

		public void take_chip(Cell cell)
		{
			if (teams[turn].Take == 0)
				return;
			teams[turn].Take--;
			display_take(turn);
			// Taking replaces the opponent chip with one of the current team's: the opponent's
			// score drops by one and the taker's rises by one.
			kill_chip(cell);
			new_chip(cell);
		}

		/// <summary>
		/// Same swap as take_chip, but spends no Take allowance; auto_take uses it for captures.
		/// </summary>
		public void take_chip_auto(Cell cell)
		{
			kill_chip(cell);
			new_chip(cell);
		}

		public void kill_chip(Cell cell)
		{
			teams[cell.Chip.Team].Score--;
			display_score(cell.Chip.Team);
			cell.Chip = null;
		}

		/// <summary>
		/// Spends moves in order of preference, each loop stopping when no candidate is left: first
		/// stepping towards a weakly guarded opponent chip, then moving chips that have four, and
		/// then three, opponent chips around them into a free orthogonal neighbour.
		/// </summary>
		public void auto_move()
		{
			Cell[] edge;
			while (teams[turn].Move > 0)
			{
				edge = find_attack_edge();
				if (edge != null)
					move_chip(edge[0], edge[1]);
				else
					break;
			}
			while (teams[turn].Move > 0)
			{
				Cell start = find_random_attack_cell_where_X_defence_and_1_or_more_close_empty(4);
				if (start != null)
					move_chip(start, get_random(get_close_neighbors(start, Team.None)));
				else
					break;
			}
			while (teams[turn].Move > 0)
			{
				Cell start = find_random_attack_cell_where_X_defence_and_1_or_more_close_empty(3);
				if (start != null)
					move_chip(start, get_random(get_close_neighbors(start, Team.None)));
				else
					break;
			}
		}

		/// <summary>
		/// Adds are spent in order of preference: next to an opponent chip already touched by four
		/// of our chips, so the fifth makes it capturable; two at once next to one touched by three
		/// with at least two empty neighbours; one next to one touched by three; and finally on any
		/// empty cell.
		/// </summary>
		public void auto_add()
		{
			Cell cell;
			while (teams[turn].Add > 0)
			{
				cell = find_random_defence_cell_where_X_attack_and_Y_or_more_empty(4, 1);
				if (cell != null)
					add_chip(get_random(get_neighbors(cell, Team.None)));
				else
					break;
			}
			while (teams[turn].Add > 1)
			{
				cell = find_random_defence_cell_where_X_attack_and_Y_or_more_empty(3, 2);
				if (cell != null)
				{
					add_chip(get_random(get_neighbors(cell, Team.None)));
					// The neighbour list is rebuilt after the first add, so the second chip lands
					// on a different empty cell.
					add_chip(get_random(get_neighbors(cell, Team.None)));
				}
				else
					break;
			}
			while (teams[turn].Add > 0)
			{
				cell = find_random_defence_cell_where_X_attack_and_Y_or_more_empty(3, 1);
				if (cell != null)
					add_chip(get_random(get_neighbors(cell, Team.None)));
				else
					break;
			}
			while (teams[turn].Add > 0)
			{
				cell = find_random_empty_cell();
				if (cell != null)
					add_chip(cell);
				else
					break;
			}
		}

		public void auto_take()
		{
			Cell cell;
			// Each capture turns one opponent chip into ours, so the opponent's chips run out and
			// the loop ends; captures made here can expose new opponent chips to capture in the
			// same loop.
			while (true)
			{
				cell = find_chip_to_take();
				if (cell == null)
					break;
				take_chip_auto(cell);
			}
		}

		public Cell[] find_attack_edge()
		{
			List<Cell[]> selection = new List<Cell[]>();
			for (int i = 0; i < field_size; i++)
			{
				for (int j = 0; j < field_size; j++)
				{
					Cell cell = cells[i, j];
					// Targets are opponent chips with fewer than two opponent neighbours. The
					// twelve checks below look for one of our chips two rows or columns away,
					// possibly offset by one, whose next orthogonal step towards the target is
					// empty.
					if (chip(cell) && defence(cell.Chip) && sum_neighbors(cell, defence_team()) < 2)
					{
						can_attack(i, torus(j - 2), i, torus(j - 1), selection);
						can_attack(torus(i - 1), torus(j - 2), torus(i - 1), torus(j - 1), selection);
						can_attack(torus(i + 1), torus(j - 2), torus(i + 1), torus(j - 1), selection);

						can_attack(i, torus(j + 2), i, torus(j + 1), selection);
						can_attack(torus(i - 1), torus(j + 2), torus(i - 1), torus(j + 1), selection);
						can_attack(torus(i + 1), torus(j + 2), torus(i + 1), torus(j + 1), selection);

						can_attack(torus(i - 2), j, torus(i - 1), j, selection);
						can_attack(torus(i - 2), torus(j - 1), torus(i - 1), torus(j - 1), selection);
						can_attack(torus(i - 2), torus(j + 1), torus(i - 1), torus(j + 1), selection);

						can_attack(torus(i + 2), j, torus(i + 1), j, selection);
						can_attack(torus(i + 2), torus(j - 1), torus(i + 1), torus(j - 1), selection);
						can_attack(torus(i + 2), torus(j + 1), torus(i + 1), torus(j + 1), selection);
					}
				}
			}
			if (selection.Count == 0)
				return null;
			if (selection.Count == 1)
				return selection[0];
			return selection[random.Next(0, selection.Count)];
		}

		public Edge find_edge_to_move()
		{
			List<Edge> edges = new List<Edge>();
			for (int i = 0; i < field_size; i++)
			{
				for (int j = 0; j < field_size; j++)
				{
					Cell cell = cells[i, j];

					// Considers our chips that have more opponent neighbours than friendly ones
					// and collects their empty orthogonal neighbours as possible destinations.
					if (chip(cell) && attack(cell.Chip) && sum_neighbors(cell, defence_team())
						> sum_neighbors(cell, attack_team()))
					{
						can_move_to(cell, torus(i + 1), j, edges);
						can_move_to(cell, torus(i - 1), j, edges);
						can_move_to(cell, i, torus(j + 1), edges);
						can_move_to(cell, i, torus(j - 1), edges);
					}
				}
			}
			if (edges.Count == 0)
				return null;
			if (edges.Count == 1)
				return edges[0];
			// Prefers destinations with the fewest opponent chips around them, choosing at random
			// among ties.
			int min_weight = edges.Select(edge => edge.Weight).Min();
			List<Edge> edges_with_min_weight = edges.Where(edge => edge.Weight == min_weight).ToList();
			if (edges_with_min_weight.Count == 1)
				return edges_with_min_weight[0];
			return edges_with_min_weight[random.Next(0, edges_with_min_weight.Count)];
		}

		public void can_move_to(Cell start, int i, int j, List<Edge> ends)
		{
			Cell end = cells[i, j];
			if (empty(end))
				ends.Add(new Edge(start, end, sum_neighbors(i, j, defence_team(), true)));
		}

		public void can_attack(int i0, int j0, int i1, int j1, List<Cell[]> selection)
		{
			Cell cell0 = cells[i0, j0];
			Cell cell1 = cells[i1, j1];
			// Records a move of our chip from the first cell into the empty second cell.
			if (chip(cell0) && attack(cell0.Chip) && empty(cell1))
				selection.Add(new[] {cell0, cell1});
		}

		public Cell find_random_empty_cell()
		{
			List<Cell> selection = new List<Cell>();
			for (int i = 0; i < field_size; i++)
			{
				for (int j = 0; j < field_size; j++)
				{
					Cell cell = cells[i, j];
					if (empty(cell))
						selection.Add(cell);
				}
			}
			return get_random(selection);
		}

		/// <summary>
		/// Returns null when no opponent chip has exactly x of our chips around it and at least y
		/// empty neighbours.
		/// </summary>
		public Cell find_random_defence_cell_where_X_attack_and_Y_or_more_empty(int x, int y)
		{
			List<Cell> selection = new List<Cell>();
			for (int i = 0; i < field_size; i++)
			{
				for (int j = 0; j < field_size; j++)
				{
					Cell cell = cells[i, j];
					if (chip(cell) && defence(cell.Chip) && sum_neighbors(cell, attack_team()) == x
						&& sum_neighbors(cell, Team.None) >= y)
						selection.Add(cell);
				}
			}
			return get_random(selection);
		}

		/// <summary>
		/// Only the four orthogonal neighbours count as empty places to move into, because moves
		/// are orthogonal.
		/// </summary>
		public Cell find_random_attack_cell_where_X_defence_and_1_or_more_close_empty(int x)
		{
			List<Cell> selection = new List<Cell>();
			for (int i = 0; i < field_size; i++)
			{
				for (int j = 0; j < field_size; j++)
				{
					Cell cell = cells[i, j];
					if (chip(cell) && attack(cell.Chip) && sum_neighbors(cell, defence_team()) == x
						&& sum_close_neighbors(cell, Team.None) >= 1)
						selection.Add(cell);
				}
			}
			return get_random(selection);
		}

		public Cell find_chip_to_take()
		{
			List<Cell> selection = new List<Cell>();
			for (int i = 0; i < field_size; i++)
			{
				for (int j = 0; j < field_size; j++)
				{
					Cell cell = cells[i, j];
					// sum_neighbors without a team counts the current team's chips, so an opponent
					// chip with five or more of ours around it qualifies.
					if (chip(cell) && defence(cell.Chip) && sum_neighbors(cell) >= 5)
						selection.Add(cell);
				}
			}
			return get_random(selection);
		}

		/// <summary>
		/// Returns null for an empty list, which the auto loops use as their stop signal.
		/// </summary>
		public Cell get_random(List<Cell> selection)
		{
			if (selection.Count == 0)
				return null;
			if (selection.Count == 1)
				return selection[0];
			return selection[random.Next(0, selection.Count)];
		}

		public bool in_game()
		{
			return started && !finished;
		}

		/// <summary>
		/// Compares from the first score's point of view: 20 against 15 gives "win", the reverse
		/// "lost", equal "deuce".
		/// </summary>
		public string get_result(int score1, int score2)
		{
			if (score1 > score2)
				return "win";
			if (score1 < score2)
				return "lost";
			return "deuce";
		}

		public bool empty(Cell cell)
		{
			return cell.Chip == null;
		}

		public bool chip(Cell cell)
		{
			return cell.Chip != null;
		}

		/// <summary>
		/// Attack means a chip of the side to move and defence a chip of the other side, so the
		/// roles switch every turn.
		/// </summary>
		public bool attack(Chip chip)
		{
			return active(chip);
		}

		public bool defence(Chip chip)
		{
			return !active(chip);
		}

		public bool active(Chip chip)
		{
			return chip.Team == turn;
		}

		public int attack_team()
		{
			return turn;
		}

		public int defence_team()
		{
			return other_team();
		}

		public int other_team()
		{
			return turn == Team.Owner ? Team.Guest : Team.Owner;
		}

		public int cell_distance(Cell a, Cell b)
		{
			return distance(a.i, b.i) + distance(a.j, b.j);
		}

		/// <summary>
		/// Measures along the wrapped axis: on a 9-cell board positions 0 and 8 give min(8, 1) = 1.
		/// </summary>
		public int distance(int a, int b)
		{
			int distance = Math.Abs(a - b);
			return Math.Min(distance, field_size - distance);
		}

		public bool same_cell(Cell a, Cell b)
		{
			return cell_distance(a, b) == 0;
		}

		/// <summary>
		/// Wraps one board length only, which covers the offsets of up to two used here: with 9
		/// cells, -1 becomes 8, -2 becomes 7 and 10 becomes 1.
		/// </summary>
		public int torus(int i)
		{
			if (i < 0)
				return field_size + i;
			if (i >= field_size)
				return i - field_size;
			return i;
		}

		public int sum_neighbors(Cell cell)
		{
			return sum_neighbors(cell, turn);
		}

		public int sum_neighbors(Cell cell, int team)
		{
			return sum_neighbors(cell.i, cell.j, team);
		}

		public int sum_neighbors(int i0, int j0, int team)
		{
			return sum_neighbors(i0, j0, team, false);
		}

		public int sum_neighbors(int i0, int j0, int team, bool self)
		{
			int count = 0;
			for (int i = i0 - 1; i <= i0 + 1; i++)
			{
				for (int j = j0 - 1; j <= j0 + 1; j++)
				{
					int x = torus(i);
					int y = torus(j);
					// The centre cell is skipped unless self is set.
					if (!self && x == i0 && y == j0)
						continue;
					Chip chip = cells[x, y].Chip;
					// Team.None counts empty cells; any other value counts chips of that team.
					if ((team == Team.None && chip == null) || (chip != null && chip.Team == team))
						count++;
				}
			}
			return count;
		}

		public List<Cell> get_neighbors(Cell cell)
		{
			return get_neighbors(cell, turn);
		}

		public List<Cell> get_neighbors(Cell cell, int team)
		{
			return get_neighbors(cell.i, cell.j, team);
		}

		public List<Cell> get_neighbors(int i0, int j0, int team)
		{
			List<Cell> neighbors = new List<Cell>();
			for (int i = i0 - 1; i <= i0 + 1; i++)
			{
				for (int j = j0 - 1; j <= j0 + 1; j++)
				{
					int x = torus(i);
					int y = torus(j);
					if (x == i0 && y == j0)
						continue;
					Chip chip = cells[x, y].Chip;
					if ((team == Team.None && chip == null) || (chip != null && chip.Team == team))
						neighbors.Add(cells[x, y]);
				}
			}
			return neighbors;
		}

		public int sum_close_neighbors(Cell cell, int team)
		{
			return get_close_neighbors(cell, team).Count();
		}

		public List<Cell> get_close_neighbors(Cell cell, int team)
		{
			return get_close_neighbors(cell.i, cell.j, team);
		}

		public List<Cell> get_close_neighbors(int i0, int j0, int team)
		{
			List<Cell> neighbors = new List<Cell>();
			for (int i = i0 - 1; i <= i0 + 1; i++)
			{
				for (int j = j0 - 1; j <= j0 + 1; j++)
				{
					int x = torus(i);
					int y = torus(j);
					if (x == i0 && y == j0)
						continue;
					// Skips the four diagonal cells, leaving the orthogonal neighbours.
					if (x != i0 && y != j0)
						continue;
					Chip chip = cells[x, y].Chip;
					if ((team == Team.None && chip == null) || (chip != null && chip.Team == team))
						neighbors.Add(cells[x, y]);
				}
			}
			return neighbors;
		}

		public float average_duration(int team)
		{
			float sum = 0f;
			int count = 0;
			for (int i = 0; i < field_size; i++)
			{
				for (int j = 0; j < field_size; j++)
				{
					Cell cell = cells[i, j];
					if (cell.Chip != null && cell.Chip.Team == team)
					{
						sum += cell.Chip.Duration;
						count++;
					}
				}
			}
			// Gives 0 for a team with no chips instead of dividing by zero.
			return count == 0 ? 0 : sum / count;
		}

		public void open()
		{
			setup_domain();
		}
		
		public void setup_domain()
		{
			teams = new Team[2];
			teams[0] = new Team();
			teams[1] = new Team();
			teams[0].Code = Team.Owner;
			teams[1].Code = Team.Guest;
		}

		public void setup_field()
		{
			int cell_size = CellSize;
			int cell_radius = cell_size / 2;
			int field_center = field_size / 2;
			// Reads the screen size from Unity, so the field is centred on the current screen.
			int screen_center = UnityEngine.Screen.width / 2;
			int screen_middle = UnityEngine.Screen.height / 2;
			cells = new Cell[field_size, field_size];
			for (int i = 0; i < field_size; i++)
			{
				for (int j = 0; j < field_size; j++)
				{
					Cell cell = new Cell();
					cells[i, j] = cell;
					cell.i = i;
					cell.j = j;
					// The cell itself is passed as the box, so its screen rectangle is set on the
					// cell.
					make_box(cell, i, j, cell_size, cell_radius, field_center, screen_center, screen_middle);
					cell.Make();

					int shore0 = 0;
					int shore1 = field_size - 1;
					// mirrors
					if (i == shore0)
						make_mirror(cell, shore1 + 1, j, cell_size, cell_radius, field_center, screen_center,
							screen_middle);
					if (i == shore1)
						make_mirror(cell, shore0 - 1, j, cell_size, cell_radius, field_center, screen_center,
							screen_middle);
					if (j == shore0)
						make_mirror(cell, i, shore1 + 1, cell_size, cell_radius, field_center, screen_center,
							screen_middle);
					if (j == shore1)
						make_mirror(cell, i, shore0 - 1, cell_size, cell_radius, field_center, screen_center,
							screen_middle);
					// corner -> corner
					if (i == shore0 && j == shore0)
						make_mirror(cell, shore1 + 1, shore1 + 1, cell_size, cell_radius, field_center, screen_center,
							screen_middle);
					if (i == shore0 && j == shore1)
						make_mirror(cell, shore1 + 1, shore0 - 1, cell_size, cell_radius, field_center, screen_center,
							screen_middle);
					if (i == shore1 && j == shore0)
						make_mirror(cell, shore0 - 1, shore1 + 1, cell_size, cell_radius, field_center, screen_center,
							screen_middle);
					if (i == shore1 && j == shore1)
						make_mirror(cell, shore0 - 1, shore0 - 1, cell_size, cell_radius, field_center, screen_center,
							screen_middle);
				}
			}
		}

		public Box make_box(Box box, int i, int j, int cell_size, int cell_radius, int field_center, int screen_center,
			int screen_middle)
		{
			if (box == null)
				box = new Box();
			// i runs along x and j along y. E.g. with 9 cells and size 30, i = 4 gives left = -15
			// + screen_center and right 29 pixels further, so the middle cell is centred on the
			// screen.
			box.left = (i - field_center) * cell_size - cell_radius + screen_center;
			box.right = box.left + cell_size - 1;
			box.top = (j - field_center) * cell_size - cell_radius + screen_middle;
			box.bottom = box.top + cell_size - 1;
			return box;
		}

		public void make_mirror(Cell cell, int i, int j, int cell_size, int cell_radius, int field_center,
			int screen_center, int screen_middle)
		{
			if (cell.Mirrors == null)
				cell.Mirrors = new List<Box>();
			// Creates the mirror box if none is stored for this key and adds the stored box to the
			// cell's list of mirrors.
			int[] key = new[] {i, j};
			if (!mirrors.ContainsKey(key))
			{
				Box box = make_box(null, i, j, cell_size, cell_radius, field_center, screen_center, screen_middle);
				box.Make(false);
				mirrors[key] = box;
			}
			cell.Mirrors.Add(mirrors[key]);
		}

		public void clear_field()
		{
			for (int i = 0; i < field_size; i++)
			{
				for (int j = 0; j < field_size; j++)
				{
					cells[i, j].Clear();
				}
			}
		}

		/// <summary>
		/// Returns the first cell whose box, or optionally a mirror box, contains the point, or
		/// null when the point is off the board.
		/// </summary>
		public Cell pick_cell(int x, int y, bool include_mirrors)
		{
			for (int i = 0; i < field_size; i++)
			{
				for (int j = 0; j < field_size; j++)
				{
					Cell cell = cells[i, j];
					if (inside_box(cell, x, y))
						return cell;
					if (include_mirrors && cell.Mirrors != null)
					{
						foreach (Box mirror in cell.Mirrors)
						{
							if (inside_box(mirror, x, y))
								return cell;
						}
					}
				}
			}
			return null;
		}

		public Cell pick_cell(int x, int y)
		{
			return pick_cell(x, y, false);
		}

		public bool inside_box(Box box, int x, int y)
		{
			return x >= box.left && x <= box.right && y >= box.top && y <= box.bottom;
		}

		public int to_percent(float value)
		{
			return (int) (value * 100);
		}

		public int to_life_level(float life)
		{
			// Rounds down to a multiple of life_level: Life 0.67 gives 67, then 67 / 10 * 10 = 60.
			return to_percent(life) / life_level * life_level;
		}

		public void display()
		{
			for (int i = 0; i < field_size; i++)
			{
				for (int j = 0; j < field_size; j++)
				{
					cells[i, j].Draw();
				}
			}
		}

		public void display_result(bool show)
		{
			if (show)
			{
				// Each side's result is judged from its own score, so a win for one is a loss for
				// the other.
				string result = get_result(teams[0].Score, teams[1].Score).ToUpper();
				ports["owner.result"] = result;
				result = get_result(teams[1].Score, teams[0].Score).ToUpper();
				ports["guest.result"] = result;
			}
			else
			{
				ports["owner.result"] = string.Empty;
				ports["guest.result"] = string.Empty;
			}
		}

		public void display_timer(int team)
		{
			ports[teams[team].Role + ".timer"] = format_time(teams[team].Timer);
		}

		public void display_score(int team)
		{
			ports[teams[team].Role + ".score"] = teams[team].Score;
		}

		public void display_statistics(int team)
		{
		}

		public void display_turn(int team)
		{
			display_add(team);
			display_move(team);
			display_take(team);
		}

		public void display_done(bool visible)
		{
			// The done and stop controls are always shown or hidden together.
			ports["done.visible"] = visible;
			ports["stop.visible"] = visible;
		}

		public void display_add(int team)
		{
			ports[teams[team].Role + ".add"] = string.Empty + teams[team].Add;
		}

		public void display_move(int team)
		{
			ports[teams[team].Role + ".move"] = string.Empty + teams[team].Move;
		}

		public void display_take(int team)
		{
		}

		public void DisplayTurnElapsed()
		{
			// One step is subtracted before rounding up to whole seconds: 5 - 1.0 - 0.2 = 3.8
			// shows 4, and anything at or below zero shows 0.
			float remaining = TurnDuration - TurnElapsed - step;
			int value = remaining <= 0 ? 0 : 1 + (int) remaining;
			ports["TurnElapsed"] = string.Empty + value;
		}

		public string format_time(float value)
		{
			// The cast applies to value before dividing, so 125.7 seconds becomes 125 and is shown
			// as 02:05.
			int minutes = (int) value / 60;
			int seconds = (int) value % 60;
			return string.Format("{0:00}:{1:00}", minutes, seconds);
		}
		#endregion
	}
}

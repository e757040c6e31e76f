/*
 * Top-left clock HUD showing season and temperature, the calendar's date text, optionally the
 * online player count, and a season icon. It is redrawn from scratch on a 5-second tick.
 * TickClient refreshes the player count, PrepareRenderBounds lays out the rows and the icon box,
 * and RenderTime composes a new GUI from those bounds. The row counter and bounds list are reset
 * on each layout pass, so each row keeps a fixed index. OnDraw paints the icon from the season
 * stored during the last RenderTime.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Cairo;
using hudclock.src.ui;
using hudlock.src.busineslogic;
using Vintagestory.API.Client;
using Vintagestory.API.Common;
using Vintagestory.API.Common.Entities;
using Vintagestory.API.Config;
using Vintagestory.API.MathTools;

namespace hudlock.src.ui {
	public class TimeDialog : HudElement {
		/// <summary>
		/// Text rows come first and the icon bounds always come last. RenderTime indexes rows 0 to
		/// 2 and takes the icon from the end.
		/// </summary>
		private readonly List<ElementBounds> elementBounds = new List<ElementBounds>();
		private readonly System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
		/// <summary>
		/// Holds the season and temperature line, and is cleared only when a calendar is present.
		/// </summary>
		private readonly System.Text.StringBuilder localBuilder = new System.Text.StringBuilder();

		private ElementBounds dialogBounds;
		private ElementBounds bgBounds;
		private EnumSeason season = EnumSeason.Winter;

		private int padding = 10;
		private int elementPadding = 5; 
		private int elementHeight = 17;
		private int elementHeightCounter = 0;
		private TimeDialogController controller;

		public int OnlinePlayers { get; set; } = 0;

		public TimeDialog(ICoreClientAPI capi, TimeDialogController controller) : base(capi) {
			this.controller = controller;
		}

		public override string ToggleKeyCombinationCode { get => "TimeDialog"; }

		public bool ShowOnlinePlayers { get; internal set; }
		public bool IsMultiplayer { get; set; }
		public bool ShowFahrenheit { get; internal set; }

		internal TimeDialog WithIsMultiplayer(bool isMultiplayer) {
			IsMultiplayer = isMultiplayer;
			return this;
		}

		internal TimeDialog WithShowPlayers(bool showOnlinePlayers) {
			ShowOnlinePlayers = showOnlinePlayers;
			return this;
		}

		internal TimeDialog WithFahrenheit(bool showTemperatureAsFahrenheit) {
			ShowFahrenheit = showTemperatureAsFahrenheit;
			return this;
		}

		public bool ToggleVisible(KeyCombination comb) {
			if (IsOpened()) {
				TryClose();
			} else {
				TryOpen();
			}
			return true;
		}

		/// <summary>
		/// With two rows this gives 10 + 17 * 2 = 44, and with the player row it gives 61.
		/// </summary>
		private int CalculateImageHeight(int elementsToDraw) {
			return padding + (elementHeight * elementsToDraw);
		}

		private int GetNextElementOffsetY() {
			// Rows sit at y 5, 22 and 39 for counter values 0, 1 and 2.
			var offsetY = elementPadding + elementHeight * elementHeightCounter;
			elementHeightCounter++;
			return offsetY;
		}

		private void ResetElementHeightCounter() {
			elementHeightCounter = 0;
		}

		/// <summary>
		/// Only starts the timer. This class sets SingleComposer only in RenderTime, which is
		/// reached through TickClient.
		/// </summary>
		public TimeDialog Build() {
			capi.Event.RegisterGameTickListener(TickClient, 5000);
			return this;
		}

		private void PrepareRenderBounds() {
			ResetElementHeightCounter();
			elementBounds.Clear();

			dialogBounds = ElementStdBounds.AutosizedMainDialog
				.WithAlignment(EnumDialogArea.LeftTop)
				.WithFixedPadding(padding);

			elementBounds.Add(ElementBounds.Fixed(10, GetNextElementOffsetY(), 180, elementHeight));
			elementBounds.Add(ElementBounds.Fixed(10, GetNextElementOffsetY(), 180, elementHeight));
			// The player row exists only in multiplayer with the setting on, matching the check in
			// RenderTime.
			if (ShowOnlinePlayers && IsMultiplayer) {
				elementBounds.Add(ElementBounds.Fixed(10, GetNextElementOffsetY(), 180, elementHeight));
			}
			int imageHeight = CalculateImageHeight(elementBounds.Count);
			// The icon box sits at x 145, beside the 180-wide text rows, and is as tall as all the
			// rows plus padding.
			elementBounds.Add(ElementBounds.Fixed(145, 0, 100, imageHeight));

			bgBounds = ElementBounds.Fill;
			bgBounds.BothSizing = ElementSizing.FitToChildren;
			bgBounds.WithChildren(elementBounds.ToArray());
			bgBounds.WithFixedPadding(0);
			bgBounds.WithFixedMargin(0);
		}

		public void TickClient(float gameTick) {
			if (IsMultiplayer) {
				// In single player the count is not refreshed, so OnlinePlayers keeps its last
				// value.
				OnlinePlayers = controller.GetCurrentOnlinePlayers();
			}
			PrepareRenderBounds();
			RenderTime();
		}

		private void RenderTime() {
			var calendar = capi.World.Calendar;
			string lbl = "";

			// Without a calendar the date text is empty and the season line keeps the previous
			// tick's content, because localBuilder is not cleared.
			if (calendar != null) {
				season = getSeasonAtPlayer(calendar, capi.World.Player);
				localBuilder.Clear();
				localBuilder.AppendFormat("{0}, {1}", getSeasonString(season), getTemperature(capi.World.Player));
				lbl = calendar.PrettyDate();

			} else {
				capi.World.Logger.Warning("TickTack calendar is not loaded yet");
			}

			// A new composer is built on every tick. The custom draw uses the last bounds, which
			// are the icon box.
			SingleComposer = capi.Gui
				.CreateCompo(ToggleKeyCombinationCode, dialogBounds)
				.AddShadedDialogBG(bgBounds, false)
				.AddStaticCustomDraw(
					elementBounds[elementBounds.Count - 1],
					new DrawDelegateWithBounds(OnDraw))
				.AddStaticText(localBuilder.ToString(), CairoFont.WhiteDetailText(), elementBounds[0])
				.AddStaticText(lbl, CairoFont.WhiteDetailText(), elementBounds[1]);
				
			if(ShowOnlinePlayers && IsMultiplayer) {
				SingleComposer = SingleComposer.AddStaticText(Lang.Get(UiResources.CAPTION_ONLINE_PLAYERS, OnlinePlayers),
				CairoFont.WhiteDetailText(), elementBounds[2]);
			}
			SingleComposer = SingleComposer.Compose();
		}

		private void OnDraw(Context ctx, ImageSurface surface, ElementBounds currentBounds) {
			string seasonName = season.ToString();
			stringBuilder.Clear();
			// The season name fills the placeholder in the icon asset path, so an asset must exist
			// for each season name.
			stringBuilder.AppendFormat(UiResources.IMAGE_HUD_SEASON_ICON, seasonName);
			var bmpImg = capi.Assets.Get(stringBuilder.ToString()).ToBitmap(capi);
			// Assumes the bitmap from the asset is a BitmapExternal. It is scaled into the icon
			// box and disposed after drawing.
			SurfaceDrawImage.Image(surface, ((BitmapExternal)bmpImg).bmp, (int)currentBounds.drawX, (int)currentBounds.drawY, (int)currentBounds.InnerWidth, (int)currentBounds.InnerHeight);
			bmpImg.Dispose();
		}

		private string getTemperature(IClientPlayer player) {
			var climateAtPlayer = capi.World.BlockAccessor.GetClimateAt(player.Entity.Pos.AsBlockPos);
			var temperature = climateAtPlayer.Temperature;
			if (ShowFahrenheit) {
				temperature = calculateAsFahrenheit(temperature);
			}
			// Invariant formatting always gives one decimal with a dot; for example, 20 degrees in
			// Fahrenheit mode becomes "68.0".
			return Lang.Get(ShowFahrenheit ? UiResources.CAPTION_TEMPERATURE_FAHRENHEIT : UiResources.CAPTION_TEMPERATURE_DEGREES,
					string.Format(CultureInfo.InvariantCulture, "{0:0.0}", temperature));
		}

		private float calculateAsFahrenheit(float temperature) {
			// For example, 20 gives 20 * 9 / 5 + 32 = 68, and -10 gives 14.
			return (temperature * 9 / 5) + 32;
		}

		private string getTimeString(IGameCalendar calendar) {
			TimeSpan ts = TimeSpan.FromHours(calendar.HourOfDay);
			return (ts.Hours < 10 ? "0" : "") + ts.Hours + ":" + (ts.Minutes < 10 ? "0" : "") + ts.Minutes;
		}

		private EnumSeason getSeasonAtPlayer(IGameCalendar calendar, IClientPlayer player) {
			if (player == null) {
				return EnumSeason.Winter;
			}

			// Convert.ToInt32 rounds to the nearest integer, with ties going to even, rather than
			// flooring; for example, 10.6 becomes 11.
			int x = Convert.ToInt32(player.Entity.Pos.X);
			int y = Convert.ToInt32(player.Entity.Pos.Y);
			int z = Convert.ToInt32(player.Entity.Pos.Z);
			int search = 0;

			EnumSeason season = EnumSeason.Winter;

			// With search at 0, start and end are the same block, so only the block at the rounded
			// player position is visited.
			BlockPos start = new BlockPos(x - search, y - search, z - search);
			BlockPos end = new BlockPos(x + search, y + search, z + search);

			capi.World.BlockAccessor.SearchBlocks(start, end,
																			(block, pos) => {
																				if (block != null) {
																					// The season stays Winter unless the callback sees a
																					// non-null block there.
																					season = calendar.GetSeason(pos);
																					return true;
																				}
																				else return false;
																			});

			return season;
		}

		private string getSeasonString(EnumSeason season) {
			switch (season) {
				case EnumSeason.Fall:
					return Lang.Get(UiResources.CAPTION_SEASON_FALL);

				case EnumSeason.Winter:
					return Lang.Get(UiResources.CAPTION_SEASON_WINTER);

				case EnumSeason.Spring:
					return Lang.Get(UiResources.CAPTION_SEASON_SPRING);

				// Summer and any other value share this branch.
				default:
					return Lang.Get(UiResources.CAPTION_SEASON_SUMMER);
			}
		}

		public override void OnGuiOpened() {
			base.OnGuiOpened();
		}

		public override void OnGuiClosed() {
			base.OnGuiClosed();
		}
	}
}

/*
 * Checks how ContextService finds component mappers and moves settings between a stored component
 * and a live object. It also checks how IxleRenComponentConverter exposes a component's attributes
 * as a property sheet. Setting a sheet property writes the matching attribute, InitializeComponent
 * applies attributes to a UniversalTimer, and StoreComponent copies the timer's settings back into
 * a component.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using IxleRen.Common.Foundation;
using IxleRen.Common.Types;
using Xunit;

namespace IxleRen.Common.Foundation.Tests
{
	public class ContextServiceTests
	{
		[Fact]
		public void EveryComponentMapperIsFoundByItsTypeItsClassAndItsName()
		{
			var mappers = new List<AbstractComponentMapper>();
			// Enum.GetValues lists one entry per name, so Distinct drops names that share a value.
			// Types without a mapper throw KeyNotFoundException and are skipped.
			foreach (IxleRenComponentType type in Enum.GetValues(typeof(IxleRenComponentType)).Cast<IxleRenComponentType>().Distinct())
			{
				try
				{
					mappers.Add(ContextService.GetComponentMapper(type));
				}
				catch (KeyNotFoundException)
				{
				}
			}

			// 38 types have mappers. Each must come back as the same instance whether looked up by
			// its enum type, its class or its SimpleName.
			Assert.Equal(38, mappers.Count);
			foreach (AbstractComponentMapper mapper in mappers)
			{
				Assert.Same(mapper, ContextService.GetComponentMapper(mapper.IxleRenComponentType));
				Assert.Same(mapper, ContextService.GetComponentMapper(mapper.GetType()));
				Assert.Same(mapper, ContextService.GetComponentMapper(mapper.SimpleName));
			}
			// An unknown name gives null rather than an exception.
			Assert.Null(ContextService.GetComponentMapper("nosuchcomponent"));
		}

		[Fact]
		public void PropertySheetOfAComponentEditsItsAttributes()
		{
			IxleRenComponent timer = IxleRenComponentConverter.CreateNewInstance(IxleRenComponentType.UnitimerComponent);
			PropertyDescriptorCollection sheet = new IxleRenComponentConverter().GetProperties(null, timer, null);

			Assert.Equal(15, sheet.Count);
			PropertyDescriptor interval = sheet.Find("DayInterval", false);
			Assert.Equal(0, interval.GetValue(timer));
			interval.SetValue(timer, 3);
			// The DayInterval property writes straight through to the day_interval attribute.
			Assert.Equal(3, timer.Attributes.GetAttribute("day_interval"));
			Assert.Equal(EOperation.EXECUTE_NONE, sheet.Find("Operation", false).GetValue(timer));
			// Anything other than a component is refused with ArgumentException.
			Assert.Throws<ArgumentException>(() => new IxleRenComponentConverter().GetProperties(null, "no component", null));

			// A component without settings has an empty sheet.
			Assert.Empty(new IxleRenComponentConverter().GetProperties(null, IxleRenComponentConverter.CreateNewInstance(IxleRenComponentType.Streaming), null));
			Assert.Empty(new IxleRenComponentConverter().GetProperties(null, IxleRenComponentConverter.CreateNewInstance(IxleRenComponentType.XwsDataSelectionManager), null));
		}

		[Fact]
		public void InitializeComponentSchedulesTheTimerAndStoreComponentReadsItBack()
		{
			IxleRenComponent proxy = IxleRenComponentConverter.CreateNewInstance(IxleRenComponentType.UnitimerComponent);
			proxy.Attributes.SetAttribute("startdate", DateTime.Today.AddDays(-10).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture));
			proxy.Attributes.SetAttribute("starttime", "00:00:00");
			proxy.Attributes.SetAttribute("wa_pattern", "1111100");
			proxy.Attributes.SetAttribute("day_interval", 3);
			proxy.Attributes.SetAttribute("duration_days", 0);
			proxy.Attributes.SetAttribute("operation", EOperation.DaysInterval);

			var timer = new UniversalTimer();
			ContextService.InitializeComponent(timer, proxy);
			Assert.False(timer.Check());
			// With a start ten days ago and an interval of 3, runs fall on days -10, -7, -4 and
			// -1, so the next is two days ahead.
			Assert.Equal(DateTime.Today.AddDays(2), timer.NextRunDate);

			var stored = new IxleRenComponent(IxleRenComponentType.UniT);
			ContextService.StoreComponent(timer, stored);
			Assert.Equal("1111100", stored.Attributes.GetAttribute("wa_pattern"));
			Assert.Equal(3, stored.Attributes.GetAttribute("day_interval"));
			Assert.Equal(EOperation.DaysInterval, stored.Attributes.GetAttribute("operation"));

			// An object that is not a timer is refused with InvalidOperationException naming
			// StartDate.
			var error = Assert.Throws<InvalidOperationException>(() => ContextService.InitializeComponent(new object(), proxy));
			Assert.Contains("StartDate", error.Message);
		}
	}
}

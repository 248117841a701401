/*
 * Declares an empty class in the control namespace; it has no members.
 */
using DataModule;
using System.Windows;
using midaVo.Pages;
using System.Management;
using System.Windows.Controls;
using static midaVo.Method.Method;
using midaVo.Method;
using midaVo.Pages.PagesClient.PigFarmSet;

namespace midaVo.Control
{
	public class CPigInfoIniti 
	{
	}
}

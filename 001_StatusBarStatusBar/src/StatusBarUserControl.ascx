<%@ Control Language="C#" Inherits="StatusBar.StatusBar.StatusBarUserControl" %>

<%@ Control Language="C#" Inherits="Dialog.Dialog.DialogUserControl" %>

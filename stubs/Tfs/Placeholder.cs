// TFS stand-in
